using System;
using System.Collections.Generic;
using System.IO;
using VisualStudioHost;

namespace NationalInstruments.MeasurementStudio.Tools.Tests
{
    /// <summary>
    /// The IDE host stand-in, started on an emptied machine with a solution of one C# project that
    /// holds an assistant file and its code.
    /// </summary>
    internal sealed class Ide : IDisposable
    {
        public Ide(bool installPrograms = true, params string[] options)
        {
            Machine.Reset();
            if (installPrograms)
            {
                Machine.InstallPrograms();
            }
            string project = Path.Combine(Machine.Folder, "Solution", "App");
            Directory.CreateDirectory(project);
            File.WriteAllText(Path.Combine(project, "App.csproj"),
                "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup>" +
                "<Compile Include=\"Program.cs\" /><None Include=\"Task.mxb\" /><Compile Include=\"Task.cs\"><DependentUpon>Task.mxb</DependentUpon></Compile>" +
                "</ItemGroup></Project>");
            foreach (string file in new[] { "Program.cs", "Task.mxb", "Task.cs" })
            {
                File.WriteAllText(Path.Combine(project, file), file);
            }
            Host = new Host(Path.GetDirectoryName(project));
            Host.Start(options);
        }

        public Host Host { get; }

        /// <summary>
        /// Gets the path of a file of the project.
        /// </summary>
        public static string ProjectFile(string name)
        {
            return Path.Combine(Machine.Folder, "Solution", "App", name);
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
            return Do(host => host.Run(command));
        }

        public void Dispose()
        {
            Host.Dispose();
        }
    }
}
