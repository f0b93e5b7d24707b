// The one short example of 003's library: it does its caller's part (the engine's VI-support plug-in,
// which is not here) on a VI-runtime session of the stand-in in stubs/LVInterop, and prints each result.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LVDistInterface.InterProcessCommunication;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport;
using NationalInstruments.TestStand.Interop.AdapterAPI;

namespace VISupport
{
    /// <summary>
    /// VISupport.exe project.lvproj folder: the folder holds the support VIs under SupportVIs, the
    /// support libraries under OBNENOSupport and the VIs whose versions are read.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Any count of arguments other than two prints the usage and ends with exit code 1,
            // before any VI runtime session or log server is created.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: VISupport.exe project.lvproj folder");
                return 1;
            }

            // Both arguments are resolved against the current directory, so relative paths are
            // accepted and every later path built from them is absolute.
            var projectPath = Path.GetFullPath(args[0]);
            var folder = Path.GetFullPath(args[1]);
            // The support VIs are looked up in the subdirectory of folder that a default
            // BuildOptions names.
            var viDirectory = Path.Combine(folder, new BuildOptions().ViDirectory);
            // The interop's major version feeds the support-library lookup below: version 19 asks
            // for the support of year 2019, since 2000 + 19 = 2019.
            var interop = new LVInterop(new Version(19, 0));
            var logger = new Logger();
            // Relayed log messages are printed from the moment the server exists until the using
            // block disposes it after the abort job.
            using (var server = new TellavioLogHandlerServer())
            {
                server.MessageLogged += (sender, e) => Console.WriteLine($"relayed: {e.Message.Level} {e.Message.Code} {e.Message.Message}");

                Console.WriteLine("support library:");
                // A failing lookup is printed and the run goes on; the logger's entries are
                // printed either way, so entries logged before a throw still show.
                try
                {
                    var locator = new ObnenoSupportLocator(new FileSystemAccessor(), logger);
                    Console.WriteLine("  " + locator.GetObnenoSupportPath(2000 + interop.Version.Major, Path.Combine(folder, "OBNENOSupport")));
                }
                catch (Exception e)
                {
                    Console.WriteLine($"  {e.GetType().Name}: {e.Message}");
                }
                Print("log", logger.LogEntries.Select(entry => entry.Text));

                // Starts empty so that, if listing the project's VIs fails, the later jobs run
                // with no project files instead of a null list.
                var files = new List<LVCodeFile>();
                Relayed(server, "VIs in the project", () =>
                {
                    using (var vi = new GetVIsInProjectVI(Path.Combine(viDirectory, GetVIsInProjectVI.VIName), interop))
                    {
                        Console.WriteLine($"  succeeded: {vi.Call(projectPath, out files, out var errors)}");
                        Print("files", files.Select(file => $"{file.PathInProject} ({file.CallType}) {file.SourcePath}"));
                        Print("errors", errors);
                    }
                });

                // Loose VIs are the .vi files directly in folder, not its subfolders, that the
                // project does not list; Except compares paths ordinally and case-sensitively, so
                // a listed path that differs only in case counts as loose. A missing folder gives
                // none.
                var looseVIs = Directory.Exists(folder)
                    ? Directory.GetFiles(folder, "*.vi").Except(files.Select(file => file.SourcePath)).Select(path => new LVCodeFile(TellaVioCallTypes.TellaVioCallType_VI, path, "", "")).ToArray()
                    : new LVCodeFile[0];
                Relayed(server, "versions", () =>
                {
                    using (var vi = new GetLVVersionForFilesVI(Path.Combine(viDirectory, GetLVVersionForFilesVI.VIName), interop))
                    {
                        // The project's files and the loose VIs go to the VI together in one call.
                        Console.WriteLine($"  succeeded: {vi.Call(files.Concat(looseVIs).Cast<LVFile>().ToList(), out var versions, out var errors)}");
                        Print("versions", versions.Select(version => $"{version.Path}: {version.Version}"));
                        Print("errors", errors);
                    }
                });

                Relayed(server, "analysis", () =>
                {
                    using (var vi = new AnalyzeDistributionVI(Path.Combine(viDirectory, AnalyzeDistributionVI.VIName), interop))
                    {
                        // Analyzes one project built from the listed files, together with the
                        // loose VIs and default build options.
                        vi.Call(new[] { new LVProject(projectPath, "", files.ToArray()) }, looseVIs, new BuildOptions(), out var errors);
                        Print("errors", errors);
                    }
                });

                Relayed(server, "abort", () =>
                {
                    // Abort and then reset are called in that order, with the interop's abort flag
                    // printed after each call so their effects can be compared.
                    using (var abort = new AbortDistributionVI(Path.Combine(viDirectory, AbortDistributionVI.VIName), interop))
                    using (var reset = new ResetAbortDistributionVI(Path.Combine(viDirectory, ResetAbortDistributionVI.VIName), interop))
                    {
                        Console.WriteLine($"  abort: {abort.Call()}, abort requested: {interop.AbortRequested}");
                        Console.WriteLine($"  reset: {reset.Call()}, abort requested: {interop.AbortRequested}");
                    }
                });
            }

            // Mono's named-pipe listener leaves a foreground thread behind.
            Environment.Exit(0);
            return 0;
        }

        /// <summary>
        /// Runs one call as the caller does, bracketed by a logging synchronizer so that the VI
        /// runtime's messages reach the subscriber before the call returns. The wait for the
        /// completion is bounded here: Mono's named-pipe transport may never deliver it.
        /// </summary>
        private static void Relayed(TellavioLogHandlerServer server, string job, Action call)
        {
            Console.WriteLine(job + ":");
            // Created before the call so that messages the VI runtime logs during the call fall
            // inside the bracket the synchronizer sets.
            var synchronizer = new TellavioLoggingSynchronizer(server);
            try
            {
                // An exception is printed rather than thrown, so each remaining job still runs.
                call();
            }
            catch (Exception e)
            {
                Console.WriteLine($"  {e.GetType().Name}: {e.Message}");
            }

            // Disposing waits for the relay's completion; doing it on a background thread lets the
            // wait be bounded and keeps a completion that never arrives from holding the process
            // open.
            var completion = new Thread(synchronizer.Dispose) { IsBackground = true };
            completion.Start();
            if (!completion.Join(TimeSpan.FromSeconds(3)))
            {
                Console.WriteLine("  (the relay's completion did not arrive within 3 s)");
                // On timeout Dispose is still pending on the other thread, so the runtime is asked
                // not to finalize the synchronizer.
                GC.SuppressFinalize(synchronizer);
            }
        }

        /// <summary>
        /// Prints the title indented by two spaces and each line by four, beneath the job heading
        /// printed by Relayed.
        /// </summary>
        private static void Print(string title, IEnumerable<string> lines)
        {
            Console.WriteLine($"  {title}:");
            foreach (var line in lines)
            {
                Console.WriteLine("    " + line);
            }
        }
    }
}
