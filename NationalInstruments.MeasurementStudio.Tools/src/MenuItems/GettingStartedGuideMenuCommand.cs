/*
 * Registers an always-visible menu command that opens the getting-started PDF in its default
 * viewer. The PDF is looked up relative to an install folder read from the registry service. When
 * that lookup yields nothing or throws, it falls back to a default under the 32-bit Program Files
 * folder.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using Microsoft.VisualStudio.Shell;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal sealed class GettingStartedGuideMenuCommand
    {
        private const string GettingStartedGuide = @"Help\Measurement Studio Getting Started Guide.pdf";
        private static readonly string MStudioPath = System.IO.Path.Combine("National Instruments", "Measurement Studio");

        // Path where Value was not found under registry
        private static readonly string ProgramFiles32Bit = Environment.Is64BitOperatingSystem
            ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86)
            : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        /// <summary>
        /// On a 64-bit system this is the x86 Program Files folder joined with MStudioPath; on a
        /// 32-bit system it is the plain Program Files folder.
        /// </summary>
        private static readonly string DefaultPath = System.IO.Path.Combine(ProgramFiles32Bit, MStudioPath);
        
        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;

        private GettingStartedGuideMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package) package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                var commandIdEntry1205Tools = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.GettingStartedGuideMenuCommandId);
                _command = new OleMenuCommand(MenuItemCallback, commandIdEntry1205Tools);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static GettingStartedGuideMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new GettingStartedGuideMenuCommand(package);
        }

        /// <summary>
        /// Sets Visible to true on every query, so the item shows whether or not the guide file
        /// exists.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            _command.Visible = true;
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // The default path is set first so it survives any failure in the registry lookup
                // below.
                string path = Path.Combine(DefaultPath, GettingStartedGuide);

                try
                {
                    IMsRegistryKeys imr = ServiceProvider.GetService<IMsRegistryKeys>(_toolsPackage);
                    // A null service or registry key throws here and is swallowed by the empty
                    // catch; a missing value gives an empty string. A folder value of "D:\MS"
                    // yields "D:\MS\Help\Measurement Studio Getting Started Guide.pdf".
                    string toolsDirectory = imr.RegistryKey.GetValue("Path", string.Empty).ToString();
 
                    if (!string.IsNullOrWhiteSpace(toolsDirectory))
                    {
                        string pathTemp = Path.Combine(toolsDirectory, GettingStartedGuide);
                        path = pathTemp;
                    }
                }
                catch {}

                // The file is not checked for existence first; if it cannot be opened, the
                // exception goes to the outer handler.
                using (Process.Start(path)) { }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
