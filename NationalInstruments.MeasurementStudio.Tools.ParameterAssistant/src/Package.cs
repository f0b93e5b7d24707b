using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using NationalInstruments.MeasurementStudio.Interfaces80;

namespace NationalInstruments.MeasurementStudio.Tools.ParameterAssistant
{
    /// <summary>
    /// The package of the parameter assistant: it registers the tool window and the command that
    /// shows it.
    /// </summary>
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\14.0")]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideToolWindow(typeof(ToolWindow))]
    [ProvideOptionPage(typeof(Options), Options.OptionsMainCategory, Options.OptionsMainPageName, 0, 0, true)]
    [Guid(GuidList.packageString)]
    internal sealed class Package : NationalInstruments.MeasurementStudio.VisualStudio.Shell.Package
    {
        /// <summary>
        /// Gets the Options instance for this package.
        /// </summary>
        public Options Options
        {
            get { return GetDialogPage(typeof(Options)) as Options; }
        }

        /// <summary>
        /// Adds the command that shows the tool window.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            OleMenuCommandService commandService = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (commandService == null)
            {
                throw new ServiceException(typeof(IMenuCommandService), PublicResources.RepairOrReinstallVisualStudio);
            }

            CommandID commandId = new CommandID(GuidList.cmdSet, PkgCmdIDList.cmdidParameterAssistant);
            commandService.AddCommand(new OleMenuCommand(ShowToolWindow, commandId));
        }

        /// <summary>
        /// Hands a new tool window this package. The window reads the package's options while its
        /// frame is being created (OnToolWindowCreated loads the providers), so it must have the
        /// package before FindToolWindow returns; the shell also creates the window itself when it
        /// restores a window left open.
        /// </summary>
        protected override WindowPane InstantiateToolWindow(Type toolWindowType)
        {
            WindowPane pane = base.InstantiateToolWindow(toolWindowType);
            ToolWindow window = pane as ToolWindow;
            if (window != null)
            {
                window.ParameterAssistantPackage = this;
            }
            return pane;
        }

        /// <summary>
        /// Shows the tool window, creating it on first use.
        /// </summary>
        private void ShowToolWindow(object sender, EventArgs e)
        {
            try
            {
                ToolWindow window = FindToolWindow(typeof(ToolWindow), 0, true) as ToolWindow;
                if (window == null || window.Frame == null)
                {
                    return;
                }

                ErrorHandler.ThrowOnFailure(((IVsWindowFrame)window.Frame).Show());
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(this, ex, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Error);
            }
        }
    }
}
