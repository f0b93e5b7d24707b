/*
 * Registers a menu command that opens the examples folder, under the machine's common documents
 * folder, in the shell. When that folder is absent, it logs the fact and shows a message instead.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal class ExamplesMenuCommand
    {
        private readonly Package _toolsPackage;
        private readonly MenuCommand _command;

        /// <summary>
        /// With no menu command service, _command stays null and nothing is registered.
        /// </summary>
        private ExamplesMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package) package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                var commandIdProp = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.ExamplesMenuCommandId);
                _command = new MenuCommand(MenuItemCallback, commandIdProp);
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static ExamplesMenuCommand Instance { get; private set; }

        /// <summary>
        /// Computed on each read from the shared documents folder, not the user's own, followed by
        /// a fixed subfolder chain ending in DotNET and v4.5.
        /// </summary>
        private string ExamplesPath
        {
            get
            {
                var myDocs = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                var examplesPath = Path.Combine(myDocs, "National Instruments", "Measurement Studio", "Examples", "DotNET", "v4.5");
                return examplesPath;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new ExamplesMenuCommand(package);
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                var path = ExamplesPath;
                // The folder is checked before starting the shell. A missing install is therefore
                // written to the event log and shown in a message box instead of surfacing as an
                // exception.
                if (Directory.Exists(path))
                    Process.Start(path);
                else
                {
                    Win32.EventLog.Write(Resources.ExamplesPathNotFound);
                    VsMessageBox.Show(_toolsPackage, Resources.ExamplesPathNotFound);
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as the shell refusing to open the folder, goes to the
                // shared handler.
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
