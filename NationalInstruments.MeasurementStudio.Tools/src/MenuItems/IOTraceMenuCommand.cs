using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;

namespace NationalInstruments.MeasurementStudio.Tools.MenuItems
{
    /// <summary>
    /// Command handler for the package.
    /// </summary>
    internal class IOTraceMenuCommand
    {
        //software/national instruments/ni spy
        private const string IOTraceInstallKey = @"SOFTWARE\National Instruments\NI Spy";
        private const string IOTraceInstallValue = @"InstDir";
        private const string IOTraceExecutableName = @"NI IO Trace.exe";
        /// <summary>
        /// NI IO Trace DLL file name
        /// </summary>
        private const string IOTraceDll = @"NiSpyLog.dll";

        /// <summary>
        /// Max size of the buffer to get the IO Trace path
        /// </summary>
        private const int IOTracePathMaxSize = 512;

        private readonly Package _toolsPackage;
        private readonly Microsoft.VisualStudio.Shell.OleMenuCommand _command;

        /// <summary>
        /// Retrieves NI IO Trace path
        /// </summary>
        [DllImport(IOTraceDll, CallingConvention = CallingConvention.StdCall, EntryPoint = "nispy_GetApplicationPath", ExactSpelling = true, CharSet = CharSet.Ansi, BestFitMapping = true, ThrowOnUnmappableChar = true)]
        public static extern int nispy_GetApplicationPath(StringBuilder path, UIntPtr pathSizeInBytes);

        /// <summary>
        /// Gets the singleton instance of the command.
        /// </summary>
        public static IOTraceMenuCommand Instance { get; private set; }

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">A Visual Studio package from which the command's service can be retrieved.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new IOTraceMenuCommand(package);

        }

        private IOTraceMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsPackage = (Package) package;
            var commandService = _toolsPackage.GetService(typeof(IMenuCommandService)) as MenuCommandService;
            if (commandService != null)
            {
                var commandIdIOTrace = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.IOTraceMenuCommandId);
                _command = new Microsoft.VisualStudio.Shell.OleMenuCommand(MenuItemCallback, commandIdIOTrace);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        /// <summary>
        /// Gets the NI IO Trace path, this method is used when we cannot find the path because log path isn't created.
        /// But we still want to launch IO Trace.
        /// </summary>
        public static string IOTraceExePath
        {
            get
            {
                try
                {
                    // The capacity of 512 bounds what the native call may write.
                    StringBuilder ioTracePath = new StringBuilder(IOTracePathMaxSize);
                    // The return code is ignored, so an empty path from a failed call is returned
                    // as is and fails the File.Exists checks later.
                    nispy_GetApplicationPath(ioTracePath, new UIntPtr(IOTracePathMaxSize + 1));
                    return ioTracePath.ToString();
                }
                catch
                {
                }

                try
                {
                    string ioTraceInstallDir = RegistryUtility.GetStringValue(Registry.LocalMachine, IOTraceInstallKey, IOTraceInstallValue);
                    if (string.IsNullOrWhiteSpace(ioTraceInstallDir))
                    {
                        // A blank registry value is treated as not installed.
                        return null;
                    }
                    return Path.Combine(ioTraceInstallDir, IOTraceExecutableName);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The item is shown only when the executable exists; a null path makes File.Exists false,
        /// which hides it.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                if (File.Exists(IOTraceExePath))
                {
                    _command.Visible = true;
                }
                else
                {
                    _command.Visible = false;
                }
            }
            catch (Exception ex)
            {
                // On error the item's visibility is left as it was, and the failure is logged and
                // shown as a warning.
                Win32.EventLog.Write(Resources.IOTraceNotInstalled);
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
            }
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Read once so the existence check and the launch use the same path.
                string ioTracePath = IOTraceExePath;

                if (File.Exists(ioTracePath))
                {
                    // The Process object is not disposed here, unlike the other commands that
                    // start a program.
                    Process.Start(ioTracePath);
                }
                else
                {
                    VsMessageBox.Show(_toolsPackage, Resources.IOTraceNotInstalled);
                }
            }
            catch (Exception ex)
            {
                Win32.EventLog.Write(Resources.IOTraceNotInstalled);
                ExceptionHandler.HandleException(_toolsPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
    }
}
