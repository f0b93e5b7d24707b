using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using VisualStudioHost;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Tests
{
    /// <summary>
    /// The IDE host stand-in on an emptied machine where the product is installed, started on the
    /// projects a test writes into its solution folder.
    /// </summary>
    internal sealed class Ide : IDisposable
    {
        public const string ProductKey = @"SOFTWARE\National Instruments\Measurement Studio";

        public Ide()
        {
            Machine.Reset();
            Machine.InstallPrograms();
            // The package hooks the IDE's events once a process; each IDE here is a new process's.
            typeof(Package).GetField("_isDteReady", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        }

        public static string Solution
        {
            get { return Path.Combine(Machine.Folder, "Solution"); }
        }

        public Host Host { get; private set; }

        /// <summary>
        /// Writes a project (C# for .csproj, Visual Basic for .vbproj) that references the
        /// assemblies, and returns its path; its default namespace is its name.
        /// </summary>
        public static string WriteProject(string fileName, params string[] references)
        {
            string path = Path.Combine(Solution, Path.GetFileNameWithoutExtension(fileName), fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            StringBuilder items = new StringBuilder();
            foreach (string reference in references)
            {
                items.AppendFormat("<Reference Include=\"{0}\"><HintPath>{1}</HintPath></Reference>", Path.GetFileNameWithoutExtension(reference), reference);
            }
            File.WriteAllText(path, "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup><ProjectGuid>" + ProjectGuid(path) + "</ProjectGuid><RootNamespace>" + Path.GetFileNameWithoutExtension(fileName) +
                "</RootNamespace><TargetFrameworkVersion>v4.8</TargetFrameworkVersion></PropertyGroup><ItemGroup>" + items + "</ItemGroup></Project>");
            return path;
        }

        /// <summary>
        /// Writes a web site (a folder with a web.config, targeting .NET Framework 4.8) whose
        /// compilation section lists the assemblies, and returns its folder.
        /// </summary>
        public static string WriteWebSite(string name, params string[] assemblies)
        {
            string folder = Path.Combine(Solution, name);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "web.config"), "<configuration><system.web><compilation targetFramework=\"4.8\"><assemblies>" +
                string.Concat(assemblies.Select(a => "<add assembly=\"" + AssemblyName.GetAssemblyName(a).FullName + "\" />")) + "</assemblies></compilation></system.web></configuration>");
            return folder;
        }

        /// <summary>
        /// Gets the GUID of the project that WriteProject writes.
        /// </summary>
        public static Guid ProjectGuid(string path)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Path.GetFileName(path))));
            }
        }

        /// <summary>
        /// Starts the IDE on the solution folder.
        /// </summary>
        public List<string> Start(params string[] options)
        {
            Directory.CreateDirectory(Solution);
            Host = new Host(Solution);
            return Host.Do(host => host.Start(options));
        }

        /// <summary>
        /// Starts the IDE on the solution folder, then selects a project or web site in it.
        /// </summary>
        public void StartOn(string selected, params string[] options)
        {
            Start(options);
            Host.Select(selected);
        }

        /// <summary>
        /// Takes a step and returns what it did.
        /// </summary>
        public List<string> Do(Action<Host> step)
        {
            return Host.Do(step);
        }

        /// <summary>
        /// Runs a command as a click does and returns what it did.
        /// </summary>
        public List<string> Run(string command)
        {
            return Host.Do(host => host.Run(command));
        }

        public void Dispose()
        {
            if (Host != null)
            {
                Host.Dispose();
            }
        }
    }
}
