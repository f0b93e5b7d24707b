/*
 * Registers a menu command that regenerates the license file of the active project from its
 * licensed class library references. The item is shown only while ProjectHelper reports
 * Measurement Studio as licensed with an active project. Initialize builds the single instance,
 * whose constructor adds the command to the package's OleMenuCommandService and wires
 * OnBeforeQueryStatus for visibility and MenuItemCallback for execution. The callback walks from
 * the shell to the active project to the project helper, picks the .NET or ASP helper by project
 * type to collect references, marks them selected and passes them to RefreshLicxFile. Any step
 * that cannot proceed ends in an error given to ExceptionHandler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Tools.DotNET.Services;
using NationalInstruments.MeasurementStudio.Win32;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems
{
    /// <summary>
    /// Instances come only from Initialize, because the constructor is private.
    /// </summary>
    internal sealed class RefreshProjectLicenseFileMenuCommand
    {
        #region Fields

        /// <summary>
        /// Supplies the menu command service and every service the callback resolves, and is also
        /// the owner passed to ExceptionHandler.
        /// </summary>
        private readonly Package _toolsDotNetPackage;
        private readonly OleMenuCommand _command;

        #endregion

        #region Constructors

        private RefreshProjectLicenseFileMenuCommand(Microsoft.VisualStudio.Shell.Package package)
        {
            // The parameter uses the fully qualified Shell Package type, while the field uses
            // Package as resolved in this namespace. The as-cast makes the null check also reject
            // a package that is not of that type, so the cast on the next line cannot throw.
            ParameterCheck.ValidateNotNull(package as Package, "package");

            _toolsDotNetPackage = (Package)package;
            // The as-cast yields null when the service is missing or is not an
            // OleMenuCommandService; then nothing is registered and _command stays null.
            OleMenuCommandService commandService = ((IServiceProvider)_toolsDotNetPackage).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            if (null != commandService)
            {
                // This command and the references command share one command set GUID and differ
                // only in the number (8449 here, 8452 there).
                CommandID menuCommandID = new CommandID(Constants.MStudioMainMenuCommandSetGuid, 8449);
                _command = new OleMenuCommand(MenuItemCallback, menuCommandID);
                // BeforeQueryStatus fires before the item is displayed, so visibility is
                // recomputed on every display rather than fixed at registration.
                _command.BeforeQueryStatus += OnBeforeQueryStatus;
                commandService.AddCommand(_command);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until Initialize runs; each further Initialize call builds and registers another
        /// command and replaces the reference.
        /// </summary>
        public static RefreshProjectLicenseFileMenuCommand Instance { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes the singleton instance of the command.
        /// </summary>
        /// <param name="package">
        /// The package.
        /// </param>
        public static void Initialize(Microsoft.VisualStudio.Shell.Package package)
        {
            Instance = new RefreshProjectLicenseFileMenuCommand(package);
        }

        /// <summary>
        /// Passes false to the shared visibility check, where the references command passes true.
        /// </summary>
        private void OnBeforeQueryStatus(object sender, EventArgs e)
        {
            // Hide the menu item if
            // 1) The project is not a license-enabled project or if
            // 2) MStudio is unlicensed
            _command.Visible = ProjectHelper.IsMStudioLicensedAndIsProjectActive(_toolsDotNetPackage, false);
        }

        private void MenuItemCallback(object sender, EventArgs e)
        {
            try
            {
                // Starts as failed and is cleared only after RefreshLicxFile returns. Every logged
                // early exit below therefore reaches the throw at the end, and the user sees
                // LicxUpdateFailed through the catch.
                bool refreshFailed = true;

                IMsShell msShell = ServiceProvider.GetService<IMsShell>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);

                if (null != msShell)
                {
                    // retrieve the current project
                    var project = msShell.ActiveProject;

                    if (null != project)
                    {
                        var projectHelper = ServiceProvider.GetService<IMsProjectHelper>(_toolsDotNetPackage, PublicResources.RepairOrReinstallMeasurementStudio);

                        // check if the project is supported
                        if (null != projectHelper)
                        {
                            // The helper is given the active project before its ProjectType and
                            // SpecificProjectHelper are read.
                            projectHelper.Initialize(project);
                            if (projectHelper.ProjectType != ProjectType.UnknownProject)
                            {
                                // If the type is known but is none of C#, Visual Basic, C++/CLI
                                // license-enabled or web application, neither branch adds
                                // anything. RefreshLicxFile then gets an empty list and the run
                                // still counts as successful.
                                var licxClasses = new List<IMsDotNETClassLibrary>();

                                // Check if we have .NET or C++/CLI license enabled project
                                if (projectHelper.ProjectType == ProjectType.CSharp || projectHelper.ProjectType == ProjectType.VisualBasic ||
                                    projectHelper.ProjectType == ProjectType.CppCliLicenseEnabledProject)
                                {
                                    var dotNETProjectHelper = projectHelper.SpecificProjectHelper as IMsDotNETProjectHelper;
                                    if (null == dotNETProjectHelper)
                                    {
                                        // The ServiceException goes to the catch below, so a
                                        // missing specific helper is reported through
                                        // ExceptionHandler like the other failures.
                                        throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
                                    }
                                    licxClasses.AddRange(dotNETProjectHelper.GetLicensedClassLibraryReferences(project));
                                }
                                else if (projectHelper.ProjectType == ProjectType.WebApplicationProject)
                                {
                                    var aspProjectHelper = projectHelper.SpecificProjectHelper as IMsAspProjectHelper;
                                    if (null == aspProjectHelper)
                                    {
                                        throw new ServiceException(typeof(IMsAspProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
                                    }
                                    licxClasses.AddRange(aspProjectHelper.GetLicensedClassLibraryReferences(project));
                                }

                                // Every collected library is marked Selected before the whole list
                                // is passed on.
                                foreach (IMsDotNETClassLibrary library in licxClasses)
                                {
                                    library.Selected = true;
                                }

                                projectHelper.RefreshLicxFile(licxClasses);
                                refreshFailed = false;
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
                    // Thrown inside the try on purpose, so the logged failure reaches the same
                    // handler as service exceptions.
                    throw new InvalidOperationException(DotNET.Resources.LicxUpdateFailed);
                }
            }
            catch (Exception ex)
            {
                // catch the exception if the project does not support the required services
                ExceptionHandler.HandleException(_toolsDotNetPackage, ex, PublicResources.ContactNationalInstruments, ErrorType.User);
            }
        }

        #endregion
    }
}
