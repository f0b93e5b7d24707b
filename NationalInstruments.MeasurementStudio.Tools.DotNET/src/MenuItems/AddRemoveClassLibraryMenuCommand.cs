using EnvDTE;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.IO;
using NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems.Resources;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems
{
    /// <summary>
    /// Command handler for add/remove class library menu items.
    /// </summary>
    internal sealed class AddRemoveClassLibraryMenuCommand
    {
        #region Private Members
        private readonly Package _toolsDotNetPackage;
        private readonly OleMenuCommand _command;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AddRemoveClassLibraryMenuCommand"/> class.
        /// </summary>
        /// <param name="package">The <see cref="Package"/> that owns this service.</param>
        /// <exception cref="ArgumentNullException"><paramref name="package"/> is a null.</exception>
        private AddRemoveClassLibraryMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            // Package here means this extension's own package type, so a shell package of any
            // other type fails validation as if it were null.
            ParameterCheck.ValidateNotNull(package as Package, "package");
            _toolsDotNetPackage = package as Package;

            OleMenuCommandService commandService = _toolsDotNetPackage.GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // Without the menu command service, no command is registered and _command stays null.
            if (commandService != null)
            {
                // Commands the add/remove class libraries menu item.
                CommandID commandId = new CommandID(Constants.MStudioMainMenuCommandSetGuid, Constants.AddRemoveClassLibraryMenuCommandId);
                _command = new OleMenuCommand(MenuItemCallback, commandId);
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the singleton instance of the <see cref="AddRemoveClassLibraryMenuCommand"/> class.
        /// </summary>
        public static AddRemoveClassLibraryMenuCommand Instance
        {
            get;
            private set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes the singleton instance of the <see cref="AddRemoveClassLibraryMenuCommand"/> class. 
        /// Uses the <paramref name="package"/> to receive notifications of  when to modify 
        /// visibility, state, and support command routing.
        /// </summary>
        /// <param name="package">Owner package.</param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            // Each call replaces the singleton. A second call registers another command with the
            // same ID.
            Instance = new AddRemoveClassLibraryMenuCommand(package);
        }
        #endregion

        #region Private Event Handlers
        /// <summary>
        /// Called when the button is about to be shown. The menu is always enabled, but we turn
        /// off visibility if the active project is not a supported project type. This allows the 
        /// user to discover this command.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            // Does not require 'Development License' or any type of license exists for visibility.
            _command.Visible = ProjectHelper.IsMStudioLicensedAndIsProjectActive(_toolsDotNetPackage, false);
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
            // The finally block must always clear the flag, including on the early returns and
            // exceptions below.
            try
            {
                // Package.IgnoreHandleReferencesEvent must be set to true;  otherwise, the change will be detected
                // and dialog re-opened.
                Package.IgnoreHandleReferencesEvent = true;

                // Disposed right after the check, because the license is only needed to gate entry
                // into the command.
                using (LicenseManager licenseManager = new LicenseManager(_toolsDotNetPackage, true))
                {
                    if (!licenseManager.CheckLicenseAndShowDialog(LicensedEdition.Development))
                    {
                        // License not verified.
                        return;
                    }
                }

                // Show an error message unless we can verify everything went ok.
                bool fail = true;

                IMsShell shell = ServiceProvider.GetService<IMsShell>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                if (shell != null)
                {
                    Project project = shell.ActiveProject;
                    if (project != null)
                    {
                        IMsProjectHelper projectHelper = ServiceProvider.GetService<IMsProjectHelper>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                        if (projectHelper != null)
                        {
                            // Must run before ProjectType or SpecificProjectHelper is read.
                            projectHelper.Initialize(project);
                            if (projectHelper.ProjectType != ProjectType.UnknownProject)
                            {
                                List<IMsDotNETClassLibrary> classLibraries = new List<IMsDotNETClassLibrary>();
                                if (projectHelper.ProjectType == ProjectType.CSharp || projectHelper.ProjectType == ProjectType.VisualBasic || projectHelper.ProjectType == ProjectType.WebApplicationProject)
                                {
                                    // Checked before the dialog opens, so the user is not asked to
                                    // choose libraries that could not be saved.
                                    if (IOUtility.IsReadOnly(project.FullName))
                                    {
                                        VsMessageBox.Show(_toolsDotNetPackage, MenuResources.DotNETClassLibraryWizard_ProjectReadOnly, MessageBoxIcon.Warning);
                                        return;
                                    }

                                    IMsDotNETProjectHelper dotNetProjectHelper = projectHelper.SpecificProjectHelper as IMsDotNETProjectHelper;
                                    if (dotNetProjectHelper == null)
                                    {
                                        throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.CannotRecover);
                                    }

                                    // Only success continues. Any other result, such as a cancelled
                                    // dialog, returns quietly without an error.
                                    wizardResult result = dotNetProjectHelper.ShowClassLibrariesDialog(MenuResources.Title, true, classLibraries);
                                    if (result != wizardResult.wizardResultSuccess)
                                    {
                                        return;
                                    }
                                    // The framework check runs before Update, so it can act before
                                    // any references change.
                                    CheckTargetFramework(project, projectHelper.ProjectType, classLibraries);

                                    dotNetProjectHelper.Update(classLibraries);

                                    fail = false;
                                }
                                else if (projectHelper.ProjectType == ProjectType.ASPDotNET)
                                {
                                    IMsAspProjectHelper aspProjectHelper = projectHelper.SpecificProjectHelper as IMsAspProjectHelper;
                                    if (aspProjectHelper == null)
                                    {
                                        throw new ServiceException(typeof(IMsAspProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.CannotRecover);
                                    }

                                    wizardResult result = aspProjectHelper.ShowClassLibrariesDialog(MenuResources.Title, true, classLibraries);
                                    if (result != wizardResult.wizardResultSuccess)
                                    {
                                        return;
                                    }
                                    CheckTargetFramework(project, projectHelper.ProjectType, classLibraries);

                                    // Web projects take two extra flags on Update that the .NET
                                    // and Website branch does not pass.
                                    aspProjectHelper.Update(classLibraries, true, true);

                                    fail = false;
                                }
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
                    // Thrown on purpose so the catch below logs the event and reports it through
                    // the same handler as real exceptions.
                    throw new InvalidOperationException(DotNET.Resources.ARCLErrorOccurred);
                }
            }
            catch (Exception ex)
            {
                EventLog.Write(DotNET.Resources.ARCLErrorOccurred);
                ExceptionHandler.HandleException(_toolsDotNetPackage, ex, PublicResources.ContactNationalInstruments);
            }
            finally
            {
                // Reset the value.
                Package.IgnoreHandleReferencesEvent = false;
            }
        }

        /// <summary>
        /// Only a library that was both changed and selected, meaning a newly added one, triggers
        /// the check, and it runs at most once however many qualify. Removals alone skip it.
        /// </summary>
        private void CheckTargetFramework(Project project, ProjectType projectType, List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            ParameterCheck.ValidateEnum(projectType, "projectType");
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            foreach (IMsDotNETClassLibrary classLibrary in classLibraries)
            {
                if (classLibrary.Dirty && classLibrary.Selected)
                {
                    Package.CheckDotNETTargetFramework(_toolsDotNetPackage, project);
                    return;
                }
            }
        }
        #endregion
    }
}
