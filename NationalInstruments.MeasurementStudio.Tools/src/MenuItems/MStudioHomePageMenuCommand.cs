using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Opens the product home page, falling back to the redirect address if the first one does not
    /// answer with 200 OK.
    /// </summary>
    internal sealed class MStudioHomePageMenuCommand
    {
        private const string MStudioHomeUrl = "http://www.vendor.example/mstudio";
        private const string MStudioHomeUrlAlt = "http://www.vendor.example/cgi-bin/redirect.cgi?dest=infcoprod&src=vsnet&openagent&code=exzden";
        private readonly Package _toolsPackage;

        /// <summary>
        ///   Initializes a new instance of the <see cref="MStudioHomePageMenuCommand" /> class.
        ///   Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private MStudioHomePageMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            MenuCommandService commandService = ((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0410);
                MenuCommand menuItem = new MenuCommand(MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        /// <summary>
        ///   Gets the instance of the command.
        /// </summary>
        public static MStudioHomePageMenuCommand Instance { get; private set; }

        /// <summary>
        ///   Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            Instance = new MStudioHomePageMenuCommand(package);
        }

        /// <summary>
        ///   This function is the callback used to execute a command when the a menu item is clicked.
        ///   See the Initialize method to see how the menu item is associated to this function using
        ///   the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // LaunchUrl handles fallback internally; this catch only sees failures from
                // opening the fallback itself.
                MenuHelper.LaunchUrl(MStudioHomeUrl, MStudioHomeUrlAlt);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
