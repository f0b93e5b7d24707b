using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Purchase link, shown only for evaluation or not-activated installs.
    /// </summary>
    internal class PurchaseMenuCommand
    {
        private const string PurchaseUrl = "http://sine.vendor.example/nips/cds/view/p/lang/en/nid/2460";
        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseMenuCommand"/> class.
        /// Adds commands for menu items (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private PurchaseMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            if (((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) is OleMenuCommandService commandService)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0602);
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
        public static PurchaseMenuCommand Instance { get; private set; }
        #endregion Properties

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            Instance = new PurchaseMenuCommand(package);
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
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Opened directly, without the availability check and fallback used by the other
                // links.
                using (var p = Process.Start(PurchaseUrl)) { }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
