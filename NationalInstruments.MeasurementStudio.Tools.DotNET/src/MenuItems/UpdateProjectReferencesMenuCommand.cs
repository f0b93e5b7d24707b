/*
 * Registers a menu command that checks the active .NET project for outdated Measurement Studio
 * references and updates them. Initialize builds the single instance; the constructor adds the
 * command and wires OnBeforeQueryStatus for visibility and MenuItemCallback for execution. The
 * callback resolves the shell, the active project, the project helper and the class library
 * loader. It loads the libraries, rejects projects whose target framework Package does not accept,
 * and reduces the libraries to the latest assemblies. It then asks ProjectUpdater which references
 * are outdated, updates those and shows the user either the list of updated names or an up-to-date
 * message. A finally block resets Package.IgnoreHandleReferencesEvent on every exit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Text;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems
{
    /// <summary>
    /// Adds a command for updating the project references.
    /// </summary>
    internal sealed class UpdateProjectReferencesMenuCommand
    {
        #region Fields

        /// <summary>
        /// Source of the menu command service and all services resolved in the callback, and the
        /// owner for message boxes and error handling.
        /// </summary>
        private readonly Package _toolsDotNetPackage;
        private readonly OleMenuCommand _command;

        #endregion

        #region Constructors

        private UpdateProjectReferencesMenuCommand(Package package)
        {
            // A null package fails here, before any field is set.
            ParameterCheck.ValidateNotNull(package,"package");

            _toolsDotNetPackage = package;
            // If no OleMenuCommandService is found, the command is never registered and _command
            // stays null.
            OleMenuCommandService commandService = ((IServiceProvider)_toolsDotNetPackage).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != commandService)
            {
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 8452);
                _command = new OleMenuCommand(MenuItemCallback, menuCommandID);
                // BeforeQueryStatus fires before each display, so visibility always reflects the
                // current state.
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until Initialize runs; calling Initialize again registers another command and
        /// replaces this reference.
        /// </summary>
        public static UpdateProjectReferencesMenuCommand Instance { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">
        /// The package.
        /// </param>
        public static void Initialize(Package package)
        {
            Instance = new UpdateProjectReferencesMenuCommand(package);
        }

        /// <summary>
        /// Passes true to the shared visibility check, where the license file command passes false.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            // Hide the menu item if
            // 1) The project is not active or if
            // 2) MStudio is unlicensed
            _command.Visible = ProjectHelper.IsMStudioLicensedAndIsProjectActive(_toolsDotNetPackage, true);
        }

        /// <summary>
        /// Builds the message as a header line, a blank line, then one formatted line per reference
        /// name. For two outdated references named A and B, the result has four lines: the header,
        /// an empty line, and the lines for A and B.
        /// </summary>
        private string BuildUpdatedReferencesMessage(List<ReferenceInfo> outdatedReferences)
        {
            StringBuilder message = new StringBuilder();
            message.AppendLine(DotNET.Resources.UpdatedReferencesMessage1);
            message.AppendLine();
            foreach (ReferenceInfo referenceInfo in outdatedReferences)
            {
                message.AppendLine(string.Format(DotNET.Resources.UpdatedReferencesMessage2, referenceInfo.Name));
            }
            return message.ToString();
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Cleared only on the two outcomes that reach the update step; any other path ends
                // in the throw below, which the catch reports as ProjectReferenceUpdateFailed.
                bool refreshFailed = true;

                IMsShell msShell = ServiceProvider.GetService<IMsShell>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);

                if (null != msShell)
                {
                    // retrieve the current project
                    var project = msShell.ActiveProject;

                    if (null != project)
                    {
                        // A null helper is not checked until after the loader has been resolved
                        // and loaded; it then only logs ProjectIsNotActive.
                        var dotNETProjectHelper = ServiceProvider.GetService<IMsDotNETProjectHelper>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);

                        var classLibraryLoader = ServiceProvider.GetService<IMsDotNETClassLibraryLoader2008>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);
                        if (null == classLibraryLoader)
                        {
                            // Unlike the other service failures, this one suggests repairing
                            // Visual Studio rather than Measurement Studio.
                            throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008),
                                PublicResources.RepairOrReinstallVisualStudio);
                        }
                        // Load must run before AllClassLibraries is read, because the list is
                        // filled from it.
                        classLibraryLoader.Load();

                        // check if project is supported
                        if (null != dotNETProjectHelper)
                        {
                            // The helper is given the active project before its ProjectType and
                            // Project are read.
                            dotNETProjectHelper.Initialize(project);

                            if (dotNETProjectHelper.ProjectType != ProjectType.UnknownProject)
                            {
                                //check to see if the project target framework supported by MStudio
                                if (!Package.IsDotNETTargetFramework(dotNETProjectHelper.Project))
                                {
                                    // This branch leaves refreshFailed true, so after this message
                                    // box the user also gets ProjectReferenceUpdateFailed through
                                    // the catch.
                                    string message = string.Format(DotNET.Resources.DotNETTargetFrameworkUpgradeError, Package.FrameworkVersionString);
                                    VsMessageBox.Show(_toolsDotNetPackage, message);
                                }
                                else
                                {
                                    //check to see if the project contains outdated references
                                    var projectUpdater = new ProjectUpdater(_toolsDotNetPackage);
                                    // latestAllClassLibraries is keyed, because its Values are
                                    // taken for the update call further down.
                                    List<ReferenceInfo> outdatedReferences;
                                    // Outdated references are looked for among all class
                                    // libraries, and the update below is given the same latest
                                    // libraries.
                                    var latestAllClassLibraries = Package.GetLatestAssemblies(classLibraryLoader.AllClassLibraries);

                                    // An empty result is not a failure: the else branch reports
                                    // the references as up to date and the run still succeeds.
                                    outdatedReferences = projectUpdater.FindOutdatedReferences(dotNETProjectHelper, latestAllClassLibraries);

                                    if (outdatedReferences.Count > 0)
                                    {
                                        // The message is built from the outdated list before
                                        // UpdateOutdatedProject runs, and is shown only after that
                                        // call returns.
                                        string message = BuildUpdatedReferencesMessage(outdatedReferences);
                                        // The update is given all libraries, the same list the
                                        // outdated references came from.
                                        projectUpdater.UpdateOutdatedProject(project, outdatedReferences, latestAllClassLibraries.Values.ToList());
                                        // If the update throws, this box is not shown and the
                                        // catch reports the exception instead.
                                        VsMessageBox.Show(_toolsDotNetPackage, message);
                                    }
                                    else
                                    {
                                        VsMessageBox.Show(_toolsDotNetPackage, DotNET.Resources.ReferencesUpToDateMessage);
                                    }
                                    // Reached after both the update path and the up-to-date path,
                                    // so both count as success.
                                    refreshFailed = false;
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

                if (refreshFailed)
                {
                    // Raised inside the try, so it reaches the same catch as service exceptions
                    // and is reported with ErrorType.User.
                    throw new InvalidOperationException(DotNET.Resources.ProjectReferenceUpdateFailed);
                }
            }
            catch (Exception ex)
            {
                // catch the exception if the project does not support the required services
                ExceptionHandler.HandleException(_toolsDotNetPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.User);
            }
            finally
            {
                // Runs after the catch as well, so the flag is false after every invocation,
                // whether it succeeded, logged a failure or threw.
                Package.IgnoreHandleReferencesEvent = false;
            }
        }

        #endregion
    }
}
