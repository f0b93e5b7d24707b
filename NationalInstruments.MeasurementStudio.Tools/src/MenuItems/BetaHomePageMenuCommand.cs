/*
 * Registers a menu command that hands two fixed web addresses to MenuHelper.LaunchUrl, with the
 * menu item kept hidden by its status handler.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal class BetaHomePageMenuCommand
    {
        /// <summary>
        /// Both addresses are passed together on each launch, this one as the first argument.
        /// </summary>
        public const string MStudioBetaHomeUrl = "http://www.vendor.example/r/mstudio2019beta";
        public const string MStudioBetaHomeUrlAlt = "http://www.vendor.example/mstudio";

        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;

        /// <summary>
        /// If no OLE menu command service is available, _command stays null and no status handler
        /// is attached.
        /// </summary>
        private BetaHomePageMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package)package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                var commandIdEntry1205Tools = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.BetaHomePageMenuCommandId);
                _command = new OleMenuCommand(MenuItemCallback, commandIdEntry1205Tools);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static BetaHomePageMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new BetaHomePageMenuCommand(package);
        }

        /// <summary>
        /// Runs before the item is shown. Setting Visible to false on every query keeps the item
        /// hidden regardless of license or install state.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            _command.Visible = false;
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                MenuHelper.LaunchUrl(MStudioBetaHomeUrl, MStudioBetaHomeUrlAlt);
            }
            catch (Exception ex)
            {
                // Launch failures are passed to the shared handler rather than thrown out of the
                // menu callback.
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
