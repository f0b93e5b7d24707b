/*
 * Registers a menu command under ID 0x0501. A click opens the patents page through
 * MenuHelper.LaunchUrl, with a second patents address as the fallback. Unlike the other URL
 * commands, a failure is also written to the event log before it is reported as a critical error.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Win32;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal sealed class PatentsMenuCommand
    {
        /// <summary>
        /// The main address is tried first and the second is used when it does not return HTTP 200
        /// or the request fails.
        /// </summary>
        private const string PatentsUrl = "http://www.vendor.example/patents";
        private const string PatentsUrlAlt = "http://www.vendor.example/legal/patents";
        private readonly Package _toolsPackage;

        private PatentsMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            // Without a MenuCommandService, the command is never added and the click handler stays
            // unwired.
            MenuCommandService commandService = ((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0501);
                MenuCommand menuItem = new MenuCommand(MenuItemCallback, menuCommandID);
                commandService.AddCommand(menuItem);
            }
        }

        public static PatentsMenuCommand Instance { get; private set; }

        public static void Initialize(Package package)
        {
            Instance = new PatentsMenuCommand(package);
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                MenuHelper.LaunchUrl(PatentsUrl, PatentsUrlAlt);
            }
            catch (Exception ex)
            {
                // The log entry is written first, so that it is recorded whatever the handler then
                // does with the exception.
                EventLog.Write(Resources.OpeningPatentsFileFailed);
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
