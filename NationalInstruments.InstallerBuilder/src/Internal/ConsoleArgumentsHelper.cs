/*
 * Reads the process command line saved in StartupArgs to decide whether the builder runs from the
 * console, whether a silent build was asked for, and where the project and log files are.
 * IsValidArgs parses the arguments in a fixed order and stores ProjectFile, LogFile and
 * IsLogKeyUsed as side effects, which later code such as MessageHelper reads, so it must run
 * before those values are used. Clear drops the saved arguments so the console properties turn
 * false.
 */
using NationalInstruments.InstallerBuilder.Resources;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;


namespace NationalInstruments.InstallerBuilder.Internal
{
    internal static class ConsoleArgumentsHelper
    {
        #region Constants

        internal const string HyphenSymbol = "-";
        internal const string ForwardSlashSymbol = "/";
        internal const string PathToProjectPlaceHolder = "pathToProject";
        internal const string LogFilePathPlaceHolder = "logFilePath";

        #endregion

        #region Static Fields

        /// <summary>
        /// Set by the caller from the startup event; every console property reads it, and null
        /// means no console mode.
        /// </summary>
        internal static StartupEventArgs StartupArgs;
        /// <summary>
        /// Becomes true once the log switch is parsed; MessageHelper only opens its log file while
        /// this is true.
        /// </summary>
        internal static bool IsLogKeyUsed;

        #endregion

        #region Fields
        #region Default Values
        internal static readonly string UsageStringFormat =
            "{0} [{1} [-{2} -{3} {4}]]" +
            System.Environment.NewLine +
            System.Environment.NewLine +
            "pathToProject        Opens an installer project file from a given location" +
            System.Environment.NewLine +
            "-Build                       Builds the installer silently" +
            System.Environment.NewLine +
            "-Log                         Enable logging to a file" +
            System.Environment.NewLine +
            "logFilePath              Path to file where the logs are saved";

        #endregion
        #endregion
        #region Static Properties

        internal static bool IsConsoleApplication
        {
            get
            {
                // Any argument at all, even an invalid one, counts as console mode.
                return StartupArgs != null && StartupArgs.Args.Length != 0;
            }
        }

        internal static bool IsBuildRequested
        {
            get
            {
                // IsConsoleApplication is checked first so IsSwitchPresent never walks a null
                // StartupArgs; either -Build or /Build anywhere in the list counts.
                return
                    IsConsoleApplication &&
                    (IsSwitchPresent(HyphenSymbol, "Build") || IsSwitchPresent(ForwardSlashSymbol, "Build"));
            }
        }

        private const string InstallerProjectErrorMessage = "Installer project file contains errors. Please fix errors before building an installer.";

        private static string UsageString
        {
            get
            {
                // Fills the format with the running assembly name plus .exe, so an assembly named
                // Builder yields a first line like Builder.exe [pathToProject [-Build -{log key}
                // logFilePath]].
                return string.Format(UsageStringFormat, Assembly.GetExecutingAssembly().GetName().Name + ".exe", PathToProjectPlaceHolder, "Build", TokenHelper.LogKey, LogFilePathPlaceHolder);
            }
        }

        internal static string ProjectFile;
        internal static string LogFile;

        public static bool IsValidArgs
        {
            get
            {
                // Parses again on every read, overwriting ProjectFile, LogFile and IsLogKeyUsed
                // each time.
                return IsValidArguments();
            }
        }

        #endregion

        #region Private Functions

        private static bool IsSwitchPresent(string switchSymbol, string switchKey)
        {
            string switchToken = switchSymbol + switchKey;
            foreach (string switchStr in StartupArgs.Args)
            {
                // Exact, case-sensitive match of the whole argument, so -build or -Build:x do not
                // count.
                if (switchToken.Equals(switchStr))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsValidArguments()
        {
            try
            {
                // Works on a copy so each accepted token can be removed from the front; the
                // accepted shapes are none, project, project -Build, and project -Build, log
                // switch, log path, and anything left over fails.
                var argsList = System.Linq.Enumerable.ToList(StartupArgs.Args);

                // first argument - project file path
                if (argsList.Count > 0)
                {
                    // Stored before the existence check, so ProjectFile keeps the path even when
                    // validation then fails.
                    ProjectFile = StartupArgs.Args[0];
                    Validator.ThrowIfFileNotFound(StartupArgs.Args[0], PathToProjectPlaceHolder);
                    argsList.Remove(argsList[0]);
                }

                // second argument - build project
                if (argsList.Count > 0)
                {
                    // Only the hyphen form is accepted here, and it must come second, so a log
                    // switch without -Build fails.
                    if ("-Build".Equals(argsList[0]))
                    {
                        argsList.Remove(argsList[0]);
                    }
                    else
                    {
                        Validator.ThrowArgumentException("Invalid arguments");
                    }
                }


                if (argsList.Count > 0)
                {
                    // log key
                    if (("-" + TokenHelper.LogKey).Equals(argsList[0]))
                    {
                        // Set before the log path is checked, so the flag stays true if a missing
                        // path later makes the method return false.
                        IsLogKeyUsed = true;
                        argsList.Remove(argsList[0]);
                    }
                    else
                    {
                        Validator.ThrowArgumentException("Invalid arguments");
                    }

                    if (argsList.Count > 0)
                    {
                        // log file path
                        LogFile = argsList[0];
                        // An existing log file is accepted as is; only a new path goes through the
                        // creatable check.
                        if (!File.Exists(LogFile))
                        {
                            Validator.ThrowIfFileNotCreatable(LogFile);
                        }
                        argsList.Remove(argsList[0]);
                    }
                    else
                    {
                        Validator.ThrowArgumentException("Invalid arguments");
                    }
                }

                // check extra arguments
                if (argsList.Count > 0)
                {
                    Validator.ThrowArgumentException("Invalid arguments");
                }
            }
            catch
            {
                // Every exception from the Validator calls, and a null StartupArgs, ends up here
                // as false rather than propagating.
                return false;
            }
            return true;
        }
        #endregion

        #region Static Functions

        internal static void ShowHelp()
        {
            MessageHelper.ShowMessage(UsageString, "MeasurementStudio Installer Builder");
        }

        internal static void ShowErrorMessage()
        {
            MessageHelper.ShowMessage(InstallerProjectErrorMessage, "MeasurementStudio Installer Builder");
        }

        internal static void Clear()
        {
            // Only the arguments are dropped; ProjectFile, LogFile and IsLogKeyUsed keep their
            // last values.
            StartupArgs = null;
        }
        #endregion
    }
}
