/*
 * Wraps one Visual Studio project for Measurement Studio tooling, treating it as C# or Visual
 * Basic and rejecting every other kind, including projects whose type GUIDs contain the ASP.NET
 * web application GUID. Initialize must run first: it stores the project and obtains and
 * initializes a base IMsProjectHelper. Most members check one of those two fields and throw a
 * fatal MStudioException when it is unset. Item, reference and code-model work either goes through
 * the EnvDTE and VSLangProj objects or is forwarded to the base helper. Class-library selection
 * runs a one-step wizard whose shared dictionary returns the chosen libraries, and a static check
 * combines licensing with whether an active, supported project exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.WizardFramework;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    internal class ProjectHelper : ServiceProvider, IMsDotNETProjectHelper
    {
        /// <summary>
        /// Names of EnvDTE project and project-item properties, passed as-is to Properties.Item in
        /// DefaultNamespace and the custom-tool overload of AddItemFromTemplate.
        /// </summary>
        static readonly string _defaultNamespacePropertyName = "DefaultNamespace";
        static readonly string _customToolPropertyName = "CustomTool";
        static readonly string _customToolNamespacePropertyName = "CustomToolNamespace";
        /// <summary>
        /// Compared case-insensitively against each of a project's type GUIDs; a match makes both
        /// IsCSharp and IsVB return false.
        /// </summary>
        static readonly string AspWebAppProjectKind = "{349C5851-65DF-11DA-9384-00065B846F21}";

        /// <summary>
        /// Both fields stay null until Initialize; the null checks in later members depend on that.
        /// </summary>
        Project _project = null;
        IMsProjectHelper _baseProjetHelper = null;

        public ProjectHelper(IServiceProvider serviceProvider)
            : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
        }

        /// <summary>
        /// The project is stored before the base helper is fetched, and the base helper is given
        /// the same project, so both refer to one project. If no IMsProjectHelper service exists, a
        /// fatal ServiceException is thrown with _project already set but _baseProjetHelper still
        /// null.
        /// </summary>
        public void Initialize(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            _project = project;
            _baseProjetHelper = GetService(typeof(IMsProjectHelper)) as IMsProjectHelper;
            if (_baseProjetHelper == null)
            {
                throw new ServiceException(typeof(IMsProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
            }
            _baseProjetHelper.Initialize(_project);
        }

        public Project Project
        {
            get { return _project; }
        }

        /// <summary>
        /// Throws for any project that is neither C# nor VB, including ASP.NET web apps. UnknownProject
        /// is never returned from here.
        /// </summary>
        public ProjectType ProjectType
        {
            // C# is tested first. Since both tests reject the web application GUID, such a project
            // falls through to the exception.
            get
            {
                if (IsCSharp(_project))
                {
                    return ProjectType.CSharp;
                }
                else if (IsVB(_project))
                {
                    return ProjectType.VisualBasic;
                }
                else
                {
                    throw new MStudioException(Resources.ProjectTypeNotSupported, Resources.ChooseADifferentProjectType, ErrorType.Fatal);
                }
            }
        }

        /// <summary>
        /// Applies the same tests as ProjectType but returns false instead of throwing, and works
        /// on any project, not only the one passed to Initialize.
        /// </summary>
        public bool SupportsProject(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            if (IsCSharp(project) || IsVB(project))
            {
                return true;
            }
            return false;
        }

        public IMsProjectHelper SpecificProjectHelper
        {
            get { return this; }
        }

        /// <summary>
        /// Returns true only when all of these hold: a shell service with an active project exists,
        /// the Interactive license check passes, and a project helper from the package's services
        /// reports a supported type. When checkIfProjectFileExists is set, the type must also not
        /// be Rpn and the project file must exist on disk. Any exception is reported as a warning
        /// and yields false.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Dispose is called in try/catch and we throw exceptions.")]
        public static bool IsMStudioLicensedAndIsProjectActive(NationalInstruments.MeasurementStudio.VisualStudio.Shell.Package package, bool checkIfProjectFileExists)
        {
            // Starts false and is set only at the end of the checks, so every early exit or caught
            // exception returns false.
            bool projectActive = false;
            try
            {
                IMsShell shellService = ServiceProvider.GetService<IMsShell>(package, PublicResources.RepairOrReinstallMeasurementStudio);
                if (shellService != null && shellService.ActiveProject != null)
                {
                    // The license manager is disposed before the project checks run. A failed
                    // check returns false at once, without touching the project helper.
                    using (LicenseManager licenseManager = new LicenseManager(package, true))
                    {
                        if (!licenseManager.CheckLicense(LicensedEdition.Interactive))
                        {
                            return false;
                        }
                    }

                    // This helper comes from the package's services, not from a calling instance,
                    // and is initialized again with the active project on every call.
                    IMsProjectHelper projectHelper = ServiceProvider.GetService<IMsProjectHelper>(package, PublicResources.RepairOrReinstallMeasurementStudio);
                    if (projectHelper != null)
                    {
                        projectHelper.Initialize(shellService.ActiveProject);
                        // For this class ProjectType throws on unsupported projects rather than
                        // returning UnknownProject. That exception lands in the catch below.
                        if (projectHelper.ProjectType != ProjectType.UnknownProject)
                        {
                            if (checkIfProjectFileExists)
                            {
                                // With the file check on, an active project whose FileName is
                                // blank or names a missing file gives false even though its type
                                // is supported.
                                string projectFileName = shellService.ActiveProject.FileName;
                                if (projectHelper.ProjectType != ProjectType.Rpn && !string.IsNullOrWhiteSpace(projectFileName)
                                    && File.Exists(projectFileName))
                                {
                                    projectActive = true;
                                }
                                else
                                {
                                    projectActive = false;
                                }
                            }
                            else
                            {
                                // Without the file check, a supported type alone is enough.
                                projectActive = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ExceptionHandler.HandleException(package, exp, PublicResources.ContactNationalInstruments, ErrorType.Warning);
            }
            return projectActive;
        }

        /// <summary>
        /// Both language tests read the project's type GUIDs first, so the web-application
        /// exclusion takes precedence over the project Kind; otherwise Kind must equal the
        /// language's project kind constant.
        /// </summary>
        static bool IsVB(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            if (ContainsAspWebAppProjectKindGuid(VsUtilities.GetProjectTypeGuids(project)))
            {
                return false;
            }
            return project.Kind == VSLangProj.PrjKind.prjKindVBProject;
        }

        static bool IsCSharp(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            if (ContainsAspWebAppProjectKindGuid(VsUtilities.GetProjectTypeGuids(project)))
            {
                return false;
            }
            return (project.Kind == VSLangProj.PrjKind.prjKindCSharpProject);
        }

        /// <summary>
        /// A linear, case-insensitive scan; an empty list returns false.
        /// </summary>
        static bool ContainsAspWebAppProjectKindGuid(List<string> projectTypeGuids)
        {
            ParameterCheck.ValidateNotNull(projectTypeGuids, "projectTypeGuids");
            foreach (string projectTypeGuid in projectTypeGuids)
            {
                if (String.Compare(projectTypeGuid, AspWebAppProjectKind, true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A property value that is not a string comes back as null rather than throwing.
        /// </summary>
        public string DefaultNamespace
        {
            get
            {
                if (_project == null)
                {
                    throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
                }
                return _project.Properties.Item(_defaultNamespacePropertyName).Value as string;
            }
        }

        /// <summary>
        /// Evaluates ProjectType, which throws for unsupported projects, and picks the matching C#
        /// or VB language service. A missing service throws a fatal ServiceException, so the getter
        /// never returns null.
        /// </summary>
        public IMsLanguage LanguageService
        {
            get
            {
                IMsLanguage languageService = null;
                if (ProjectType == ProjectType.CSharp)
                {
                    languageService = GetService(typeof(IMsCSharpLanguage)) as IMsLanguage;
                    if (languageService == null)
                    {
                        throw new ServiceException(typeof(IMsCSharpLanguage), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
                    }
                }
                else if (ProjectType == ProjectType.VisualBasic)
                {
                    languageService = GetService(typeof(IMsVisualBasicLanguage)) as IMsLanguage;
                    if (languageService == null)
                    {
                        throw new ServiceException(typeof(IMsVisualBasicLanguage), PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.Fatal);
                    }
                }
                return languageService;
            }
        }

        /// <summary>
        /// NIReferences, NIReferenceList and OldNIReferenceList all throw on every read.
        /// </summary>
        public List<string> NIReferences
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        public List<VSLangProj.Reference> NIReferenceList
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Matches each project reference against the libraries known to the class-library loader
        /// by exact, case-sensitive path equality, and only when the referenced file exists.
        /// Unmatched references are skipped. If the project object is not a VSProject, the loader
        /// is missing or its library list is null, the result is empty.
        /// </summary>
        public List<IMsDotNETClassLibrary> ReferencedClassLibraries
        {
            get
            {
                List<IMsDotNETClassLibrary> referencedClassLibraries = new List<IMsDotNETClassLibrary>();
                VSLangProj.VSProject vsProject = _project.Object as VSLangProj.VSProject;
                if (vsProject != null)
                {
                    IMsDotNETClassLibraryLoader2008 classLibraryLoader = this.GetService<IMsDotNETClassLibraryLoader2008>();
                    foreach (VSLangProj.Reference reference in vsProject.References)
                    {
                        IMsDotNETClassLibrary classLibrary = classLibraryLoader?.MStudioClassLibraries?.FirstOrDefault(x => x.Path == reference.Path && File.Exists(reference.Path));
                        if (classLibrary != null)
                        {
                            referencedClassLibraries.Add(classLibrary);
                        }
                    }
                }
                return referencedClassLibraries;
            }
        }

        public List<VSLangProj.Reference> OldNIReferenceList
        {
            get
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Forwards to the GetUniqueFilename call on the project's VSProject object, passing the
        /// project, name and extension unchanged.
        /// </summary>
        public string GetUniqueFilename(string name, string desiredExtension)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            ParameterCheck.ValidateNotEmpty(desiredExtension, "desiredExtension");
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            return (_project.Object as VSLangProj.VSProject).GetUniqueFilename(_project, name, desiredExtension);
        }

        /// <summary>
        /// Forwarded to the base helper; throws when Initialize has not set it.
        /// </summary>
        public ProjectItem GetItem(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");
            if (_baseProjetHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            return _baseProjetHelper.GetItem(name);
        }

        /// <summary>
        /// Names the new item after the template's file name: a template "C:\Templates\Form1.cs"
        /// adds "Form1.cs" to the given collection.
        /// </summary>
        public ProjectItem AddItemFromTemplate(ProjectItems projectItems, string templatePath)
        {
            ParameterCheck.ValidateNotNull(projectItems, "projectItems");
            ParameterCheck.ValidateNotEmpty(templatePath, "templatePath");
            return projectItems.AddFromTemplate(templatePath, Path.GetFileName(templatePath));
        }

        /// <summary>
        /// Adds the item first and then sets its CustomTool and CustomToolNamespace properties, so
        /// the two values apply to the item just created.
        /// </summary>
        public ProjectItem AddItemFromTemplate(ProjectItems projectItems, string templatePath, string customToolPropertyValue, string customToolNamespacePropertyValue)
        {
            ParameterCheck.ValidateNotNull(projectItems, "projectItems");
            ParameterCheck.ValidateNotEmpty(templatePath, "templatePath");
            ParameterCheck.ValidateNotEmpty(customToolPropertyValue, "customToolPropertyValue");
            ParameterCheck.ValidateNotEmpty(customToolNamespacePropertyValue, "customToolNamespacePropertyValue");
            ProjectItem projectItem = AddItemFromTemplate(projectItems, templatePath);
            projectItem.Properties.Item(_customToolPropertyName).Value = customToolPropertyValue;
            projectItem.Properties.Item(_customToolNamespacePropertyName).Value = customToolNamespacePropertyValue;
            return projectItem;
        }

        /// <summary>
        /// The two overloads without a collection add to the project's root items and require
        /// Initialize.
        /// </summary>
        public ProjectItem AddItemFromTemplate(string templatePath)
        {
            ParameterCheck.ValidateNotEmpty(templatePath, "templatePath");
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            return AddItemFromTemplate(_project.ProjectItems, templatePath);
        }

        public ProjectItem AddItemFromTemplate(string templatePath, string customToolPropertyValue, string customToolNamespacePropertyValue)
        {
            ParameterCheck.ValidateNotEmpty(templatePath, "templatePath");
            ParameterCheck.ValidateNotEmpty(customToolPropertyValue, "customToolPropertyValue");
            ParameterCheck.ValidateNotEmpty(customToolNamespacePropertyValue, "customToolNamespacePropertyValue");
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            return AddItemFromTemplate(_project.ProjectItems, templatePath, customToolPropertyValue, customToolNamespacePropertyValue);
        }

        /// <summary>
        /// Records the expanded state of the Solution Explorer References node before adding and
        /// restores it afterwards, so the node stays open or closed as it was. When the node is
        /// unavailable its state is neither read nor restored.
        /// </summary>
        public void AddReferences(string[] references)
        {
            ParameterCheck.ValidateNotNull(references, "references");
            if (_baseProjetHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            bool siblingsExpandedState = false;
            UIHierarchyItems referencesNode = _baseProjetHelper.GetReferencesNode();
            if (referencesNode != null)
            {
                siblingsExpandedState = referencesNode.Expanded;
            }
            // The project is reached through its item collection's containing project. If that
            // object is not a VSProject, nothing is added and no error is raised.
            VSLangProj.VSProject vsProject = _project.ProjectItems.ContainingProject.Object as VSLangProj.VSProject;
            if (vsProject != null)
            {
                VSLangProj.References _references = vsProject.References;
                // Each string is passed unchanged to References.Add, in array order; an empty
                // array adds nothing.
                for (int i = 0; i < references.Length; i++)
                {
                  _references.Add(references[i]);
                }
            }
            if (referencesNode != null)
            {
                referencesNode.Expanded = siblingsExpandedState;
            }
            return;
        }

        /// <summary>
        /// Forwarded to the base helper after the initialization check, as are
        /// GetCodeItemsDerivedFrom, GetItemContaining and GetReferencesNode.
        /// </summary>
        public void RefreshCodeTypeCache()
        {
            if (_baseProjetHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            _baseProjetHelper.RefreshCodeTypeCache();
        }

        public List<string> GetCodeItemsDerivedFrom(string codeItem)
        {
            ParameterCheck.ValidateNotEmpty(codeItem, "codeItem");
            if (_baseProjetHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            return _baseProjetHelper.GetCodeItemsDerivedFrom(codeItem);
        }

        public ProjectItem GetItemContaining(string codeItem)
        {
            ParameterCheck.ValidateNotEmpty(codeItem, "codeItem");
            if (_baseProjetHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            return _baseProjetHelper.GetItemContaining(codeItem);
        }

        /// <summary>
        /// Saves to the project's current file name, so the file is written in place.
        /// </summary>
        public void Save()
        {
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            _project.Save(_project.FileName);
        }

        public void Refresh()
        {
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            (_project.Object as VSLangProj.VSProject).Refresh();
        }

        /// <summary>
        /// Clears the caller's list first, so it stays empty unless the wizard ends with success.
        /// On success, the selection is read from the shared wizard store under the
        /// "SELECTED_CLASSLIBRARIES" key. The dialog is disposed before its result is returned.
        /// </summary>
        public EnvDTE.wizardResult ShowClassLibrariesDialog(string wizardTitle, bool projectExists, List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotEmpty(wizardTitle, "wizardTitle");
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
            classLibraries.Clear();
            wizardResult wizardResult;
            Dictionary<string, object> wizardStore = new Dictionary<string, object>();
            List<WizardStep> steps = new List<WizardStep>();
            steps.Add(new ClassLibraryStep(this, wizardStore, "FAddRemoveComponentsNET", projectExists, SupportedProjectType.DotNET));
            using (WizardDialog wiz = new WizardDialog(this, wizardTitle, steps))
            {
                wizardResult = wiz.ShowDialog();
                if (wizardResult == EnvDTE.wizardResult.wizardResultSuccess)
                {
                    classLibraries.AddRange(wizardStore["SELECTED_CLASSLIBRARIES"] as List<IMsDotNETClassLibrary>);
                }
            }

            return wizardResult;
        }

        /// <summary>
        /// Follows the same flow as the other overload, and also passes the application wizard type
        /// and custom parameters through to the class-library step.
        /// </summary>
        public EnvDTE.wizardResult ShowClassLibrariesDialog(string wizardTitle, string applicationWizardType, bool projectExists, List<IMsDotNETClassLibrary> classLibraries, object[] customParametes)
        {
            ParameterCheck.ValidateNotEmpty(wizardTitle, "wizardTitle");
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
            classLibraries.Clear();
            wizardResult wizardResult;
            Dictionary<string, object> wizardStore = new Dictionary<string, object>();
            List<WizardStep> steps = new List<WizardStep>();
            steps.Add(new ClassLibraryStep(this, applicationWizardType, wizardStore, "FAddRemoveComponentsNET", projectExists, SupportedProjectType.DotNET, customParametes));
            using (WizardDialog wiz = new WizardDialog(this, wizardTitle, steps))
            {
                wizardResult = wiz.ShowDialog();
                if (wizardResult == EnvDTE.wizardResult.wizardResultSuccess)
                {
                    classLibraries.AddRange(wizardStore["SELECTED_CLASSLIBRARIES"] as List<IMsDotNETClassLibrary>);
                }
            }

            return wizardResult;
        }

        /// <summary>
        /// Updates the project for the libraries first, then the licx file with the same list.
        /// </summary>
        public void Update(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
            ProjectUpdater projectUpdater = new ProjectUpdater(this);
            projectUpdater.Update(classLibraries);
            UpdateLicxFile(classLibraries);
        }

        /// <summary>
        /// Each licx method creates a new DotNETLicxUpdater bound to this helper and the
        /// initialized project.
        /// </summary>
        public void UpdateLicxFile(IMsDotNETClassLibrary classLibrary)
        {
            ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            DotNETLicxUpdater licxUpdater = new DotNETLicxUpdater(this, this._project);
            licxUpdater.Update(classLibrary);
        }

        public void UpdateLicxFile(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            DotNETLicxUpdater licxUpdater = new DotNETLicxUpdater(this, this._project);
            licxUpdater.Update(classLibraries);
        }

        /// <summary>
        /// Calls RemoveAll before Update, whereas UpdateLicxFile only calls Update.
        /// </summary>
        public void RefreshLicxFile(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            DotNETLicxUpdater licxUpdater = new DotNETLicxUpdater(this, this._project);
            licxUpdater.RemoveAll();
            licxUpdater.Update(classLibraries);
        }

        public UIHierarchyItems GetReferencesNode()
        {
            if (_baseProjetHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized, PublicResources.ContactNationalInstruments, ErrorType.Fatal);
            }
            return _baseProjetHelper.GetReferencesNode();
        }

        /// <summary>
        /// The project argument is only checked for null. The libraries come from
        /// ReferencedClassLibraries of the project set by Initialize, filtered to non-null entries
        /// whose Licensed flag is true.
        /// </summary>
        public List<IMsDotNETClassLibrary> GetLicensedClassLibraryReferences(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            List<IMsDotNETClassLibrary> libraries = new List<IMsDotNETClassLibrary>();
            foreach (IMsDotNETClassLibrary classLibrary in this.ReferencedClassLibraries)
            {
                if (classLibrary != null && classLibrary.Licensed)
                {
                       libraries.Add(classLibrary);
                }
            }
            return libraries;
        }
    }
}
