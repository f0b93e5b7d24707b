/*
 * Registers a menu command that is shown only when the license manager reports a license from VLM.
 * When clicked, it checks those licenses in and then shows CheckInLicensesDialog. Each status
 * query and each click creates and disposes its own LicenseManager.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal class CheckInLicensesMenuCommand
    {
        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;

        /// <summary>
        /// Without an OLE menu command service, _command stays null and the status handler is never
        /// attached.
        /// </summary>
        private CheckInLicensesMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package)package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                var commandIdEntry1205Tools = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.CheckInLicensesMenuCommandId);
                _command = new OleMenuCommand(MenuItemCallback, commandIdEntry1205Tools);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static CheckInLicensesMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new CheckInLicensesMenuCommand(package);
        }

        /// <summary>
        /// Runs before the item is displayed. If the license query throws, the error is reported at
        /// warning level and the item is hidden rather than left in its previous state.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                using (LicenseManager licMgr = new LicenseManager(_toolsPackage, true))
                {
                    _command.Visible = licMgr.IsLicenseFromVLM();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, Interfaces80.ErrorType.Warning);
                _command.Visible = false;
            }
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Check-in finishes and the license manager is disposed before the dialog opens.
                // If check-in throws, no dialog is shown and the handler reports the error.
                using (LicenseManager licMgr = new LicenseManager(_toolsPackage, true))
                {
                    licMgr.CheckInVLMLicenses();
                }
                var checkInDialog = new CheckInLicensesDialog(_toolsPackage);
                checkInDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
