/*
 * Registers a menu command under ID 0x0412. A click opens the discussion forum page through
 * MenuHelper.LaunchUrl, and the forum root is used when the page does not answer with HTTP 200.
 * The fallback literal has the same value as Config.NiSupportAltUrlConst.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal sealed class NIDiscussionForumsMenuCommand
    {
        private const string DiscussionForumsUrl = "https://forums.vendor.example/t5/Discussion-Forums/ct-p/discussion-forums";
        private readonly Package _toolsPackage;

        private NIDiscussionForumsMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            // The as-cast gives null when the service is missing or is not a MenuCommandService,
            // and then no menu item is added.
            MenuCommandService commandService = ((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0412);
                MenuCommand menuItem = new MenuCommand(MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        public static NIDiscussionForumsMenuCommand Instance { get; private set; }

        /// <summary>
        /// Must be called with the package before the menu item exists; it replaces any earlier
        /// Instance.
        /// </summary>
        public static void Initialize(Package package)
        {
            Instance = new NIDiscussionForumsMenuCommand(package);
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                MenuHelper.LaunchUrl(DiscussionForumsUrl, "https://forums.vendor.example");
            }
            catch (Exception ex)
            {
                // Exceptions that reach this point come mainly from launching the fallback
                // address, because LaunchUrl catches failures of the main one.
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
