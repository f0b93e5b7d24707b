/*
 * Registers a menu command that starts the package manager on its updates view. The executable
 * path is built once from a machine-wide registry value and cached in _nipmPath. When that path is
 * empty or names no file, the menu handler shows a message instead of starting a process.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    internal sealed class CheckForUpdatesMenuCommand
    {
        private const string NipmRegistryKey = @"SOFTWARE\National Instruments\NI Package Manager\CurrentVersion";
        private const string NipmRegistryKeyValueName = @"Path";
        private const string NipmExeName = @"NIPackageManager.exe";
        private const string NipmExeUpdatesArguments = @"--initial-view=Updates";

        private readonly Package _toolsPackage;

        /// <summary>
        /// Null until NipmExePath is first read. After that it holds either the combined path or an
        /// empty string, and the registry is never read again.
        /// </summary>
        private string _nipmPath;

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static CheckForUpdatesMenuCommand Instance { get; private set; }

        public string NipmExePath
        {
            get
            {
                if (_nipmPath == null)
                {
                    try
                    {
                        // If the key is missing, rk is null; if the Path value is missing or not a
                        // string, Path.Combine receives null. Both cases throw, so the catch
                        // caches an empty path. A folder value of "D:\Tools" gives
                        // "D:\Tools\NIPackageManager.exe".
                        using (var rk = Registry.LocalMachine.OpenSubKey(NipmRegistryKey))
                        {
                            _nipmPath = Path.Combine(rk.GetValue(NipmRegistryKeyValueName) as string, NipmExeName);
                        }
                    }
                    catch
                    {
                        _nipmPath = string.Empty;
                    }
                }
                return _nipmPath;
            }
        }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new CheckForUpdatesMenuCommand(package);
        }

        private CheckForUpdatesMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package) package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                var commandIdCheckForUpdates = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.CheckForUpdatesMenuCommandId);
                var command = new MenuCommand(MenuItemCallback, commandIdCheckForUpdates);
                commandService.AddCommand(command);
            }
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // The empty check covers a failed registry lookup. File.Exists covers a cached
                // path whose file has since been removed.
                if (NipmExePath == string.Empty || ! File.Exists(NipmExePath))
                {
                    VsMessageBox.Show(_toolsPackage, Resources.PackageManagerNotInstalled);
                }
                else
                {
                    // The returned Process is disposed at once, releasing its handle without
                    // waiting for the program to exit.
                    using (Process.Start(NipmExePath, NipmExeUpdatesArguments)) {}
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
