using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Text;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using EventLog = NationalInstruments.MeasurementStudio.Win32.EventLog;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Menu command that starts the system manager, preferring the newest registered version.
    /// </summary>
    internal class DsmMenuCommand
    {
        private const string DsmRegistryKey = @"SOFTWARE\National Instruments\Distributed System Manager";
        private const string DsmPathValue = "Path";
        private const string NiSharedRegistryKey = @"SOFTWARE\National Instruments\Common\Installer";
        private const string NiSharedDirValue = "NISHAREDDIR";
        private const string Dsm90ExePath = @"System Manager\9.0\SystemManager.exe";
        private readonly Package _toolsPackage;
        private readonly MenuCommand _command;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DsmMenuCommand"/> class.
        /// Adds commands for menu items (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private DsmMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            if (((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) is MenuCommandService commandService)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0302);
                _command = new MenuCommand(MenuItemCallback, menuCommandID);
                commandService.AddCommand(_command);
            }
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static DsmMenuCommand Instance { get; private set; }

        /// <summary>
        /// Gets the path for the latest version of the Distributed System Manager (DSM) executable.  If the
        /// executable cannot be found, the result will be null or empty.
        /// </summary>
        public static string LatestDsmPath
        {
            // Returns the Path value under the highest version-named subkey; empty if the key, a
            // parseable version or the value is missing.
            get
            {
                try
                {
                    using (var localMachineKey = Registry.LocalMachine.OpenSubKey(DsmRegistryKey))
                    {
                        if (localMachineKey == null)
                        {
                            return string.Empty;
                        }

                        // Find the latest version
                        string latestVersion = "0.0";
                        // Only names that parse as a Version count, e.g. "9.0", "12.0" and "abc"
                        // pick "12.0", because the comparison is numeric, not textual. Names that
                        // fail to parse are skipped by the empty catch.
                        string[] subkeyNames = localMachineKey.GetSubKeyNames();
                        foreach (string subkeyName in subkeyNames)
                        {
                            try
                            {
                                var subVersion = new Version(latestVersion);
                                var version = new Version(subkeyName);
                                if (version > subVersion)
                                {
                                    latestVersion = subkeyName;
                                }
                            }
                            catch { }
                        }

                        // With no parseable subkey latestVersion stays "0.0" and the lookup for
                        // that subkey is expected to find no value.
                        string pathValue = RegistryUtility.GetStringValue(localMachineKey, latestVersion, DsmPathValue);
                        if (string.IsNullOrWhiteSpace(pathValue))
                        {
                            return string.Empty;
                        }
                        return pathValue;
                    }
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets the path for the DSM 9.0 executable (SystemManager.exe).
        /// </summary>
        public static string Dsm90Path
        {
            // Builds the fixed DSM 9.0 location from the shared-directory value; the file is not
            // checked here.
            get
            {
                try
                {
                    using (var niSharedKey = Registry.LocalMachine.OpenSubKey(NiSharedRegistryKey))
                    {
                        string niSharedDir = RegistryUtility.GetStringValue(niSharedKey, NiSharedDirValue);

                        if (string.IsNullOrWhiteSpace(niSharedDir))
                        {
                            return string.Empty;
                        }

                        // EnsureTrailingBackslash prevents "C:\Shared" + "System Manager..."
                        // running together.
                        return StringUtility.EnsureTrailingBackslash(niSharedDir) + Dsm90ExePath;
                    }
                }
                catch
                {
                    return string.Empty;
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            Instance = new DsmMenuCommand(package);
        }

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Launch whichever DSM is found, preferring the latest version in the registry over the DSM 9.0 file

                string dsmPath = LatestDsmPath;
                // File.Exists is false for empty strings, so an empty result falls through to the
                // next candidate.
                if (File.Exists(dsmPath))
                {
                    Process.Start(dsmPath);
                    return;
                }

                dsmPath = Dsm90Path;
                if (File.Exists(dsmPath))
                {
                    Process.Start(dsmPath);
                    return;
                }

                EventLog.Write(Resources.DsmNotInstalled);
                VsMessageBox.Show(_toolsPackage, Resources.DsmNotInstalled);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
