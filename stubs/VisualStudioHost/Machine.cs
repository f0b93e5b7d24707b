// Stand-in for the machine the IDE runs on, as far as the packages look at it: its registry, its
// folders, the programs they start, the web sites they ask for and its event log. All of it lives
// in one folder of its own for the life of the process: the local machine's registry (Mono keeps it
// where MONO_REGISTRY_PATH says), the event log (MONO_EVENTLOG_TYPE), the user's application data
// (XDG_CONFIG_HOME) and the current folder, to which Mono's empty Program Files and public Documents
// folders lead. The web is reached through a proxy on this machine (http_proxy) that notes each
// request and has no page. The programs are recording stand-ins: scripts that note how they were
// started.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Win32;

namespace VisualStudioHost
{
    /// <summary>
    /// The machine's registry, folders, programs, web sites and event log.
    /// </summary>
    public static class Machine
    {
        private static readonly object Lock = new object();
        private static readonly List<string> WebRecords = new List<string>();
        private static int _launchesRead;
        private static int _eventsRead;

        static Machine()
        {
            // The folders of processes that were ended before they could delete theirs go first.
            foreach (string folder in Directory.GetDirectories(Path.GetTempPath(), "VisualStudioHost.*"))
            {
                if (!Directory.Exists("/proc/" + Path.GetExtension(folder).TrimStart('.')))
                {
                    Directory.Delete(folder, true);
                }
            }
            Folder = Path.Combine(Path.GetTempPath(), "VisualStudioHost." + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Folder, "registry"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + Path.Combine(Folder, "eventlog"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Folder, "config"));
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)proxy.LocalEndpoint).Port + "/");
            Environment.SetEnvironmentVariable("no_proxy", null);
            Environment.SetEnvironmentVariable("NO_PROXY", null);
            new Thread(() => Serve(proxy)) { IsBackground = true }.Start();
            Environment.CurrentDirectory = Folder;
            AppDomain.CurrentDomain.ProcessExit += (sender, e) =>
            {
                // Emptied through the registry first: Mono writes a changed key back later.
                Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
                Directory.Delete(Folder, true);
            };
        }

        /// <summary>
        /// Gets the folder the machine lives in.
        /// </summary>
        public static string Folder { get; }

        /// <summary>
        /// Empties the machine: no program is installed (the IDE and the .NET Framework's key, which
        /// every machine the IDE runs on has, aside), no page published, nothing recorded.
        /// </summary>
        public static void Reset()
        {
            Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\.NETFramework").Dispose();
            foreach (string directory in Directory.GetDirectories(Folder).Where(d => Path.GetFileName(d) != "registry" && Path.GetFileName(d) != "eventlog"))
            {
                Directory.Delete(directory, true);
            }
            // The IDE itself: its configuration key names its folder, which holds its new-file
            // templates.
            string ide = Path.Combine(Folder, "IDE");
            Directory.CreateDirectory(Path.Combine(ide, "NewFileItems"));
            File.WriteAllText(Path.Combine(ide, "NewFileItems", "TextFile.txt"), string.Empty);
            using (RegistryKey config = Registry.LocalMachine.CreateSubKey(IdeKey))
            {
                config.SetValue("InstallDir", ide);
            }
            File.Delete(LaunchRecord);
            _launchesRead = 0;
            TakeRecords().ToList();
        }

        /// <summary>
        /// Gets the IDE's configuration key, under the local machine.
        /// </summary>
        public const string IdeKey = @"SOFTWARE\Microsoft\VisualStudio\17.0_Config";

        /// <summary>
        /// Installs a recording stand-in of every program the packages start, where they look for it.
        /// </summary>
        public static void InstallPrograms()
        {
            using (RegistryKey software = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments"))
            {
                string product = Path.Combine(Folder, "Measurement Studio");
                software.CreateSubKey("Measurement Studio").SetValue("Path", product);
                software.CreateSubKey(@"Measurement Studio\CurrentVersion").SetValue("Path", product);
                software.CreateSubKey(@"Measurement Studio\Components\ClassLibraries");
                WriteProgram(Path.Combine(product, "InstallerBuilder", "InstallerBuilder.exe"));
                WriteProgram(Path.Combine(product, "Help", "Measurement Studio Getting Started Guide.pdf"));
                WriteProgram(Path.Combine(product, "Help", "MeasurementStudio.chm"));
                software.CreateSubKey("MAX").SetValue("InstallDir", Path.Combine(Folder, "MAX"));
                WriteProgram(Path.Combine(Folder, "MAX", "NIMax.exe"));
                software.CreateSubKey("NI Spy").SetValue("InstDir", Path.Combine(Folder, "NI Spy"));
                WriteProgram(Path.Combine(Folder, "NI Spy", "NI IO Trace.exe"));
                software.CreateSubKey(@"Distributed System Manager\2019.0").SetValue("Path", WriteProgram(Path.Combine(Folder, "System Manager", "SystemManager.exe")));
                software.CreateSubKey(@"NI Package Manager\CurrentVersion").SetValue("Path", Path.Combine(Folder, "NI Package Manager"));
                WriteProgram(Path.Combine(Folder, "NI Package Manager", "NIPackageManager.exe"));
            }
            // The public Documents folder is an empty path under Mono: the code looks in the current
            // folder.
            Directory.CreateDirectory(Path.Combine(Folder, "National Instruments", "Measurement Studio", "Examples", "DotNET", "v4.5"));
        }

        /// <summary>
        /// Installs class libraries: the folder that holds their descriptions (.msl), each with its
        /// assembly beside it, is listed where the product looks for them (its
        /// Components\ClassLibraries key, for .NET Framework 4.5 and later).
        /// </summary>
        public static void InstallClassLibraries(string folder)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments\Measurement Studio\Components\ClassLibraries\v4.5"))
            {
                key.SetValue(folder, Path.GetFullPath(folder));
            }
        }

        /// <summary>
        /// Registers a parameter assistant provider, by its assembly-qualified type name, where the
        /// product lists them (its ParameterAssistant\Providers key, one value each).
        /// </summary>
        public static void InstallProvider(string typeName)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\National Instruments\Measurement Studio\ParameterAssistant\Providers"))
            {
                key.SetValue(typeName.Split(',')[0].Trim(), typeName);
            }
        }

        /// <summary>
        /// Writes a recording stand-in of a program: when started, it notes its path and arguments.
        /// Mono starts a document only when it is itself executable, so a document the code opens is
        /// written this way too.
        /// </summary>
        /// <returns>The program's path.</returns>
        public static string WriteProgram(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "#!/bin/sh\n# Recording stand-in of a program the packages start.\necho \"launch: $0 $*\" >> '" + LaunchRecord + "'\n");
            Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        /// <summary>
        /// Waits for the programs this process started to end, so that what they noted can be read.
        /// </summary>
        public static void WaitForPrograms()
        {
            string self = Process.GetCurrentProcess().Id.ToString();
            for (int i = 0; i < 200 && Children(self).Any(); i++)
            {
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Takes what the programs, the web stand-in and the event log were told since last time.
        /// </summary>
        public static IEnumerable<string> TakeRecords()
        {
            List<string> records = new List<string>();
            if (File.Exists(LaunchRecord))
            {
                string[] launches = File.ReadAllLines(LaunchRecord);
                records.AddRange(launches.Skip(_launchesRead));
                _launchesRead = launches.Length;
            }
            lock (Lock)
            {
                records.AddRange(WebRecords);
                WebRecords.Clear();
            }
            if (!EventLog.Exists("Application"))
            {
                return records;
            }
            using (EventLog log = new EventLog("Application"))
            {
                EventLogEntry[] entries = log.Entries.Cast<EventLogEntry>().ToArray();
                records.AddRange(entries.Skip(_eventsRead).Select(e => "event log: " + e.EntryType + ": " + e.Message.Split('\n')[0]));
                _eventsRead = entries.Length;
            }
            return records;
        }

        private static string LaunchRecord
        {
            get { return Path.Combine(Folder, "launched.txt"); }
        }

        private static IEnumerable<string> Children(string parent)
        {
            foreach (string process in Directory.Exists("/proc") ? Directory.GetDirectories("/proc").Where(d => Path.GetFileName(d).All(char.IsDigit)) : new string[0])
            {
                string[] stat;
                try
                {
                    stat = File.ReadAllText(Path.Combine(process, "stat")).Split(')').Last().Split(' ');
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    // The process ended meanwhile.
                    continue;
                }
                if (stat.Length > 2 && stat[1] != "Z" && stat[2] == parent)
                {
                    yield return process;
                }
            }
        }

        /// <summary>
        /// The web's stand-in: a proxy that notes each request. The web cannot be had here, so it
        /// has no page (404) and makes no secure connection (403).
        /// </summary>
        private static void Serve(TcpListener proxy)
        {
            while (true)
            {
                using (TcpClient client = proxy.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (reader.ReadLine() ?? string.Empty).Split(' ');
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    string status = request[0] == "CONNECT" ? "403 Forbidden" : "404 Not Found";
                    lock (Lock)
                    {
                        WebRecords.Add("web: " + string.Join(" ", request.Take(2)) + ": " + status);
                    }
                    byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    stream.Write(answer, 0, answer.Length);
                }
            }
        }
    }
}
