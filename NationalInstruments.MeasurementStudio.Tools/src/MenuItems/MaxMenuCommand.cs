using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Max;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;
using EventLog = NationalInstruments.MeasurementStudio.Win32.EventLog;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Menu command for the hardware explorer; it is hidden whenever the executable is not present.
    /// </summary>
    internal class MaxMenuCommand
    {
        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;
        /// <summary>
        /// Null means not yet looked up; empty means the lookup failed. Either way the result is
        /// cached and not retried.
        /// </summary>
        private string _executablePath;

        /// <summary>
        /// Initializes a new instance of the <see cref="MaxMenuCommand"/> class.
        /// Adds commands for menu items (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private MaxMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            if (((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) is MenuCommandService commandService)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0300);
                _command = new OleMenuCommand(MenuItemCallback, menuCommandID);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static MaxMenuCommand Instance { get; private set; }

        /// <summary>
        /// Resolved once; a later install or uninstall is not seen until restart, except through
        /// File.Exists.
        /// </summary>
        private string MaxExecutablePath
        {
            get
            {
                if (_executablePath == null)
                {
                    try
                    {
                        _executablePath = Path.Combine(Max.Config.InstallationDirectory, "NIMax.exe");
                    }
                    catch
                    {
                        _executablePath = string.Empty;
                    }
                }
                return _executablePath;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            Instance = new MaxMenuCommand(package);
        }

        /// <summary>
        /// Runs on every menu query, so the cached path keeps this cheap; any error hides the item
        /// and reports only a warning.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                if (!File.Exists(MaxExecutablePath))
                {
                    _command.Visible = false;
                }
                else
                {
                    _command.Visible = true;
                }
            }
            catch (Exception ex)
            {
                EventLog.Write(Resources.MaxNotInstalled);
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
                _command.Visible = false;
            }
        }

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            // Checked again at click time because the file may be removed after the menu was
            // shown.
            try
            {
                if (File.Exists(MaxExecutablePath))
                {
                    Process.Start(MaxExecutablePath);
                }
                else
                {
                    VsMessageBox.Show(_toolsPackage, Resources.MaxNotInstalled);
                }
            }
            catch (Exception ex)
            {
                EventLog.Write(Resources.MaxNotInstalled);
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
