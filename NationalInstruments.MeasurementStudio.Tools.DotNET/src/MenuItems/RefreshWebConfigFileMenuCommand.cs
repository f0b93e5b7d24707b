using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems.Resources;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using NationalInstruments.MeasurementStudio.Win32;
using System;
using System.ComponentModel.Design;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems
{
    /// <summary>
    /// Command handler for Refresh Web.config File menu item.
    /// </summary>
    internal sealed class RefreshWebConfigFileMenuCommand
    {
        #region Private Members
        private readonly Package _toolsDotNetPackage;
        private readonly OleMenuCommand _command;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshWebConfigFileMenuCommand"/> class.
        /// </summary>
        /// <param name="package">The <see cref="Package"/> that owns this service.</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is a null.</exception>
        private RefreshWebConfigFileMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            // A package of another type fails this check as though it were null.
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsDotNetPackage = package as Package;

            OleMenuCommandService commandService = _toolsDotNetPackage.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // If the service is unavailable, _command stays null and no menu item is bound.
            if (commandService != null)
            {
                CommandID refreshWebConfigFileMenuCommandId = new CommandID(Constants.MStudioMainMenuCommandSetGuid,
                    Constants.RefreshWebConfigFileMenuCommandId);
                _command = new OleMenuCommand(MenuItemCallback, refreshWebConfigFileMenuCommandId);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the singleton instance of the <see cref="RefreshWebConfigFileMenuCommand"/> class.
        /// </summary>
        public static RefreshWebConfigFileMenuCommand Instance
        {
            get;
            private set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the singleton instance of the <see cref="RefreshWebConfigFileMenuCommand"/> class. 
        /// Uses the <paramref name="package"/> to receive notifications of  when to modify 
        /// visibility, state, and support command routing.
        /// </summary>
        /// <param name="package">The owner package.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            // Replaces any previous singleton; the earlier command stays registered with the
            // service.
            Instance = new RefreshWebConfigFileMenuCommand(package);
        }
        #endregion

        #region Private Event Handlers
        /// <summary>
        /// Called when the button is about to be shown. The menu is always enabled, but we turn
        /// off visibility if the refresh trial/Web.config file option is not an appropriate
        /// project type. This allows the user to discover this command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            // Stays hidden unless the edition is licensed and an ASP.NET project is active. Any
            // exception also leaves it hidden.
            bool visible = false;
            try
            {
                IMsShell shell = ServiceProvider.GetService<IMsShell>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                // Both the shell and an active project are required before the project type is
                // examined.
                if (shell != null && shell.ActiveProject != null)
                {
                    bool licensed;
                    using (LicenseManager licenseManager = new LicenseManager(_toolsDotNetPackage, true))
                    {
                        licensed = licenseManager.CheckLicense(LicensedEdition.Development);
                    }

                    IMsProjectHelper projectHelper = ServiceProvider.GetService<IMsProjectHelper>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                    if (projectHelper != null)
                    {
                        // Initialize must come before ProjectType is read.
                        projectHelper.Initialize(shell.ActiveProject);
                        if (projectHelper.ProjectType == ProjectType.ASPDotNET)
                        {
                            visible = licensed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Reported as a warning, so a failed status query does not stop the menu from
                // being shown.
                ExceptionHandler.HandleException(_toolsDotNetPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.Warning);
            }

            // Set outside the try so that visibility is always updated, even after an exception.
            _command.Visible = visible;
        }

        /// <summary>
        /// This function is the callback used to execute a command when the a menu item is clicked.
        /// See the Initialize method to see how the menu item is associated to this function using
        /// the OleMenuCommandService service and the MenuCommand class.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Stays true unless the refresh completes; the throw below then sends the failure
                // to the common handler.
                bool fail = true;

                IMsShell shell = ServiceProvider.GetService<IMsShell>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                if (shell != null)
                {
                    EnvDTE.Project project = shell.ActiveProject;
                    if (project != null)
                    {
                        IMsProjectHelper projectHelper = ServiceProvider.GetService<IMsProjectHelper>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                        if (projectHelper != null)
                        {
                            projectHelper.Initialize(project);
                            if (projectHelper.ProjectType == ProjectType.ASPDotNET)
                            {
                                // Refresh only runs for ASP.NET projects. Every other type is
                                // logged as unsupported and treated as a failure.
                                AspProjectUpdater aspProjectUpdater = new AspProjectUpdater(_toolsDotNetPackage, project);
                                aspProjectUpdater.Refresh();

                                fail = false;
                            }
                            else
                            {
                                EventLog.Write(DotNET.Resources.ProjectTypeNotSupported);
                            }
                        }
                        else
                        {
                            EventLog.Write(DotNET.Resources.ProjectIsNotActive);
                        }
                    }
                    else
                    {
                        EventLog.Write(DotNET.Resources.ProjectIsNotActive);
                    }
                }
                else
                {
                    EventLog.Write(DotNET.Resources.InvalidIMsShell);
                }

                if (fail)
                {
                    throw new InvalidOperationException(DotNET.Resources.WebConfigFileUpdateFailed);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(_toolsDotNetPackage, ex, PublicResources.ContactNationalInstruments);
            }
        }
        #endregion
    }
}
