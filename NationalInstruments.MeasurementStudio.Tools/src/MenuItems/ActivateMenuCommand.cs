using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Activation of the product through the licence manager, shown only for evaluation or
    /// not-activated installs.
    /// </summary>
    internal class ActivateMenuCommand
    {
        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateMenuCommand"/> class.
        /// Adds commands for menu items (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private ActivateMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            if (((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) is OleMenuCommandService commandService)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.ActivateMenuCommandId);
                _command = new OleMenuCommand(MenuItemCallback, menuCommandID);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets the instance of the command.
        /// </summary>
        public static ActivateMenuCommand Instance { get; private set; }
        #endregion Properties

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            Instance = new ActivateMenuCommand(package);
        }

        /// <summary>
        /// If the license query fails, the item is hidden and the failure is reported only as a
        /// warning.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                MenuHelper.SetCommandVisibilityIfNotActivated(_toolsPackage, _command);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
                _command.Visible = false;
            }
        }

        /// <summary>
        /// Asks the licence manager to activate the product and tells the user when it could not.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                using (LicenseManager licenseManager = new LicenseManager(_toolsPackage, true))
                {
                    if (!licenseManager.Activate())
                    {
                        VsMessageBox.Show(_toolsPackage, PublicResources.ActivationFailed);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
