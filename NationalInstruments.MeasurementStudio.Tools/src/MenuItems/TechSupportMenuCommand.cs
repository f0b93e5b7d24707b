/*
 * Registers a menu command under ID 0x0413. A click opens the technical support redirect through
 * MenuHelper.LaunchUrl, and the support forum is used as the fallback. The fallback address is
 * exposed as a public constant with the same value as Config.NiSupportAltUrlConst.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal sealed class TechSupportMenuCommand
    {
        private const string TechnicalSupportUrl = "http://www.vendor.example/cgi-bin/redirect.cgi?dest=infcoprod&src=vsnet&openagent&code=rdbp04";
        /// <summary>
        /// Public, unlike the primary address, so code outside this class can reach it.
        /// </summary>
        public const string TechnicalSupportUrlAlt = "https://forums.vendor.example";
        private readonly Package _toolsPackage;

        private TechSupportMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            // When the service is missing or of another type, no menu item is registered.
            MenuCommandService commandService = ((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0413);
                MenuCommand menuItem = new MenuCommand(MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        public static TechSupportMenuCommand Instance { get; private set; }

        public static void Initialize(Package package)
        {
            Instance = new TechSupportMenuCommand(package);
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // The fallback is also used when the primary request throws, for example on an
                // error status or with no network.
                MenuHelper.LaunchUrl(TechnicalSupportUrl, TechnicalSupportUrlAlt);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
