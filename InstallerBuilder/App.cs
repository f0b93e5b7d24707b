/*
 * Runs the installer builder from the command line inside a WPF application. OnStartup checks the
 * arguments through ConsoleArgumentsHelper, loads the project file and, only when a build is
 * requested, builds and saves it before shutting down. Build messages and build failures go to a
 * MessageHelper log. The exit code is 1 for bad arguments, a failed load, or a failed build or
 * save, and 0 otherwise.
 */
using System;
using System.Windows;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// The start of InstallerBuilder.exe: <c>InstallerBuilder.exe [pathToProject [-Build -Log logFilePath]]</c>.
    /// Opens the installer project (.iip gives an Installer, .ipp a Patch), builds it when -Build is
    /// given, saves it, and shuts down.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The arguments are handed to the helper before any of its properties are read below.
            ConsoleArgumentsHelper.StartupArgs = e;
            if (!ConsoleArgumentsHelper.IsConsoleApplication || !ConsoleArgumentsHelper.IsValidArgs)
            {
                ConsoleArgumentsHelper.ShowHelp();
                Shutdown(1);
                return;
            }

            var project = new InstallerProjectFileReaderWriter(ConsoleArgumentsHelper.ProjectFile);
            try
            {
                project.Load(true);
            }
            catch (Exception)
            {
                ConsoleArgumentsHelper.ShowErrorMessage();
                Shutdown(1);
                return;
            }

            int exitCode = 0;
            if (ConsoleArgumentsHelper.IsBuildRequested)
            {
                var messages = new MessageHelper(ConsoleArgumentsHelper.LogFile);
                // This handler is attached before Build so every message raised during the build
                // reaches the log.
                project.Installer.NewMessageGenerated += (sender, args) => messages.LogMessage(args.Summary);
                try
                {
                    if (ConsoleArgumentsHelper.IsLogKeyUsed)
                    {
                        // With -Log, the log file path is also passed to the build itself.
                        project.Installer.Build(ConsoleArgumentsHelper.LogFile, true, Language.Default);
                    }
                    else
                    {
                        project.Installer.Build();
                    }

                    // The save is reached only after Build returns, so a failed build leaves the
                    // project file unsaved.
                    project.Save(project.Installer);
                }
                catch (Exception exception)
                {
                    messages.LogMessage(exception.Message);
                    MessageHelper.ShowMessage(exception.Message);
                    exitCode = 1;
                }
                finally
                {
                    // The log is closed whether the build succeeded or threw.
                    messages.Close();
                }
            }

            Shutdown(exitCode);
        }
    }
}
