using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.Services;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal sealed class MStudioHelpMenuCommand
    {
        /// <summary>
        /// Default install folder under the 32-bit Program Files, i.e. ProgramFilesX86 on a 64-bit
        /// OS.
        /// </summary>
        private static readonly string MStudioPath = @"National Instruments\Measurement Studio";
        private static readonly string ProgramFiles32Bit = Environment.Is64BitOperatingSystem ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
        private static readonly string DefaultPath = Path.Combine(ProgramFiles32Bit, MStudioPath);
        private const string MStudioHelpCHM = @"Help\MeasurementStudio.chm";

        private readonly Package _toolsPackage;
        private readonly OleMenuCommand _command;

        /// <summary>
        ///   Initializes a new instance of the <see cref="MStudioHelpMenuCommand" /> class.
        ///   Adds our command handlers for menu (commands must exist in the command table file)
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        private MStudioHelpMenuCommand(Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = package;

            OleMenuCommandService commandService = ((IServiceProvider)_toolsPackage).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService != null)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 0x0400);
                _command = new OleMenuCommand(MenuItemCallback, menuCommandID);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        ///   Gets the instance of the command.
        /// </summary>
        public static MStudioHelpMenuCommand Instance { get; private set; }

        /// <summary>
        ///   Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">Owner package, not null.</param>
        public static void Initialize(Package package)
        {
            Instance = new MStudioHelpMenuCommand(package);
        }

        /// <summary>
        /// Always visible; a missing help file is handled at click time by doing nothing.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            _command.Visible = true;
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
                string mStudioPath = null;
                // The help file lies under the installation folder the registry gives, else under
                // DefaultPath. A registry exception still escapes to the outer catch after the
                // finally runs.
                try
                {
                    var registry = ServiceProvider.GetService<IMsRegistryKeys>(_toolsPackage);
                    mStudioPath = registry.RegistryKey.OpenSubKey("CurrentVersion").GetValue("Path") as string;
                }
                finally
                {
                    mStudioPath = Path.Combine(string.IsNullOrWhiteSpace(mStudioPath) ? DefaultPath : mStudioPath, MStudioHelpCHM);
                }

                // When the help file is absent nothing is shown and no message appears.
                if (File.Exists(mStudioPath))
                {
                    Process.Start(mStudioPath);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Critical);
            }
        }
    }
}
