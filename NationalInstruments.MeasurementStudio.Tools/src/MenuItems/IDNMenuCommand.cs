/*
 * Registers a menu command that passes two fixed web addresses to MenuHelper.LaunchUrl when
 * clicked.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Command handler for the package.
    /// </summary>
    internal sealed class IDNMenuCommand
    {
        private const string InstrumentDriverNetworkUrl = @"http://www.vendor.example/downloads/instrument-drivers";
        private const string InstrumentDriverNetworkUrlAlt = @"https://forums.vendor.example";

        private readonly Package _toolsPackage;

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static IDNMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new IDNMenuCommand(package);
        }

        /// <summary>
        /// The null check runs on the as cast, so a null argument and a package of another type are
        /// treated alike. The command is a plain MenuCommand with no status handler, and it is
        /// registered only when a menu command service is found.
        /// </summary>
        private IDNMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package) package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                var commandIdIDN = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.IDNMenuCommandId);
                var command = new MenuCommand(MenuItemCallback, commandIdIDN);
                commandService.AddCommand(command);
            }
        }

        /// <summary>
        /// Both addresses are handed over together on every click. Any exception from the launch is
        /// reported through the shared handler with a contact message instead of leaving the
        /// callback.
        /// </summary>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                MenuHelper.LaunchUrl(InstrumentDriverNetworkUrl, InstrumentDriverNetworkUrlAlt);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
