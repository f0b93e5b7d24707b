using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using EventLog = NationalInstruments.MeasurementStudio.Win32.EventLog;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Menu command that starts the installer builder if it can be found.
    /// </summary>
    internal class MibMenuCommand
    {
        private readonly Package _toolsPackage;
        private readonly MenuCommand _command;
        private const string MibPath = @"InstallerBuilder\InstallerBuilder.exe";

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="MibMenuCommand"/> class.
        /// Adds commands for menu items (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private MibMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            if (((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) is MenuCommandService commandService)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0303);
                _command = new MenuCommand(MenuItemCallback, menuCommandID);
                commandService.AddCommand(_command);
            }
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static MibMenuCommand Instance { get; private set; }

        /// <summary>
        /// Gets the latest mib executable path. This path will be used while launching the Package Builder executable
        /// Mib will be looked for at
        /// 1. MStudio Installation location
        /// 2. Shared Components
        /// </summary>
        private string LatestMibPath
        {
            // Looks first under the CurrentVersion Path value joined with MibPath, then falls back
            // to the shared component Path value. Any failure, such as a missing key, yields an
            // empty string.
            get
            {
                try
                {
                    var registry = ServiceProvider.GetService<IMsRegistryKeys>(_toolsPackage);
                    var hklmKey = registry.RegistryKey?.OpenSubKey("CurrentVersion");
                    // A null Path makes Path.Combine throw, which the catch turns into an empty
                    // string, so the shared component lookup is never tried in that case.
                    string mibPath = Path.Combine(hklmKey?.GetValue("Path")?.ToString(), MibPath);

                    if (!File.Exists(mibPath))
                        mibPath = registry.RegistryKey.OpenSubKey(@"Shared\Components\Installer Builder").GetValue("Path").ToString();
                    return mibPath;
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
            Instance = new MibMenuCommand(package);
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
                var mibPath = LatestMibPath;
                // File.Exists is false for an empty path, so lookup failures end in the
                // not-installed message.
                if (File.Exists(mibPath))
                {
                    Process.Start(mibPath);
                }
                else
                {
                    EventLog.Write(Resources.MibNotInstalled);
                    VsMessageBox.Show(_toolsPackage, Resources.MibNotInstalled);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
