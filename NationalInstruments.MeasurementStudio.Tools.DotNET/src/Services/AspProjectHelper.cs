using System;
using System.Collections.Generic;

using EnvDTE;
using VSLangProj;
using VSLangProj80;

using System.Windows.Forms;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Internal;
using Microsoft.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Interfaces80;
using System.Reflection;
using System.Linq;
using System.Runtime.Versioning;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.WizardFramework;
using VsWebSite;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>Provides the ability to work with an ASP project.</summary>
    internal class AspProjectHelper : ServiceProvider, IMsAspProjectHelper, IMsProjectHelper  
    {
        // The kind GUIDs are project kind guids for ASP website projects
        private const string AspWebSiteProjectKind = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
        private const string AspWebAppProjectKind = "{349C5851-65DF-11DA-9384-00065B846F21}";
        private const string ReferencePathFormat = "{0}{1}{2}";
       
        private EnvDTE.Project _project;
        private IAspSpecificProjectHelper _specificProjectHelper;
        private IMsProjectHelper _baseProjectHelper;

        /// <summary>Initializes a new instance of the <see cref="AspProjectHelper"/> class.</summary>
        /// <param name="serviceProvider">An <see cref="IServiceProvider"/> object that can provide services.</param>
        public AspProjectHelper(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
        }

        /// <summary>Initializes the service with an ASP project.</summary>
        /// <param name="project">An <see cref="EnvDTE.Project"/> object that represents the ASP project.</param>
        public void Initialize(EnvDTE.Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            _project = project;

            // A web site project exposes VSWebSite and a web application project exposes
            // VSProject; if neither cast succeeds, _specificProjectHelper stays null and every
            // member that needs it throws ProjectServiceNotInitialized.
            VSWebSite aspProject = _project.Object as VSWebSite;
            VSProject aspWebAppProject = _project.Object as VSProject;
                 
            if (aspProject != null)
            {
                _specificProjectHelper = new AspWebSiteProjectHelper(this, aspProject);
            }
            else if(aspWebAppProject != null)
            {
                _specificProjectHelper = new AspWebAppProjectHelper(this, aspWebAppProject);
            }
            // The base helper is resolved from the service provider and initialized with the same
            // project, so the code-model members below all delegate to it and share its state.
            _baseProjectHelper = GetService(typeof(IMsProjectHelper)) as IMsProjectHelper;
            if (_baseProjectHelper == null)
            {
                throw new ServiceException(typeof(IMsProjectHelper),
                    PublicResources.RepairOrReinstallMeasurementStudio);
            }

            _baseProjectHelper.Initialize(_project);
        }

        /// <summary>Gets a <see cref="EnvDTE.Project"/> object that represents the ASP project.</summary>
        public EnvDTE.Project Project
        {
            get { return _project; }
        }

        /// <summary>
        /// Gets the Visual Studio Website project object.
        /// </summary>
        public VSWebSite ASPProject
        {
            get { return _project.Object as VSWebSite; }
        }

        /// <summary>Gets a value that defines what type of project this helper is working with.</summary>
        public ProjectType ProjectType
        {
            get { return ProjectType.ASPDotNET; }
        }

        /// <summary>Gets a <see cref="UIHierarchyItems"/> object that represents the reference node of the project.</summary>
        public UIHierarchyItems GetReferencesNode()
        {
            if (_baseProjectHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            return _baseProjectHelper.GetReferencesNode();
        }

        /// <summary>Refreshes the cache that contains all of the code types for a particular category.</summary>
        public void RefreshCodeTypeCache()
        {
            if (_baseProjectHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            _baseProjectHelper.RefreshCodeTypeCache();
        }

        /// <summary>Gets a list of code items that derive from a certain <b>CodeItem</b>.</summary>
        /// <param name="codeItem">The code type to search for, such as <b>System.Windows.Forms.Form</b> for a form.</param>
        /// <returns>List&lt;string&gt;</returns>
        public List<string> GetCodeItemsDerivedFrom(string codeItem)
        {
            ParameterCheck.ValidateNotEmpty(codeItem, "codeItem");

            if (_baseProjectHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            return _baseProjectHelper.GetCodeItemsDerivedFrom(codeItem);
        }

        /// <summary>Gets the project item that is currently selected based on the passed-in name.</summary>
        /// <param name="name">The name of the project you want to retrieve.</param>
        /// <returns>The currently selected <see cref="EnvDTE.ProjectItem"/>.</returns>
        public ProjectItem GetItem(string name)
        {
            ParameterCheck.ValidateNotEmpty(name, "name");

            if (_baseProjectHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            return _baseProjectHelper.GetItem(name);
        }

        /// <summary>Gets a project item that contains a certain code item.</summary>
        /// <param name="codeItem">The code item you want to retrieve.</param>
        /// <returns>An <see cref="EnvDTE.ProjectItem"/> object that represents the project item.</returns>
        public ProjectItem GetItemContaining(string codeItem)
        {
            ParameterCheck.ValidateNotEmpty(codeItem, "codeItem");

            if (_baseProjectHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            return _baseProjectHelper.GetItemContaining(codeItem);
        }

        /// <summary>Saves any changes that were made to the project in memory to the project file on disk.</summary>
        public void Save()
        {
            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }
            // Saves to the project's current file name, so the project file stays where it is.
            _project.Save(_project.FileName);
        }

        /// <summary>Adds references to the MS.NET SDK project with respect to the ASP project type.</summary>
        /// <param name="references">A <b>List</b> of <see cref="ClassLibrary"/> objects that define the references to add.</param>
        public void AddReferences(List<ClassLibrary> references)
        {
            ParameterCheck.ValidateNotNull(references, "references");

            if (_specificProjectHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            _specificProjectHelper.AddReferences(references);
        }

        /// <summary>Adds references to each project when given a list of paths of those locations.</summary>
        /// <param name="references">A <b>List</b> of paths to add to the project references.</param>
        public void AddReferences(string[] references)
        {
            throw new InvalidOperationException();
        }

        /// <summary>Determines whether a project is supported.</summary>
        /// <param name="project">An <see cref="EnvDTE.Project"/> object that represents the current project.</param>
        /// <returns><see langword="true"/> if the project is supported; otherwise, <see langword="false"/>.</returns>
        public bool SupportsProject(EnvDTE.Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            // Support is decided from the project type GUID list, not from the kind of automation
            // object that Initialize later inspects.
            return ContainsAspWebProjectKindGuid(VsUtilities.GetProjectTypeGuids(project));
        }

        /// <summary>Gets a <see cref="IMsProjectHelper"/> object that has interfaces with respect to the type of project that the helper is currently working with.</summary>
        public IMsProjectHelper SpecificProjectHelper
        {
            // This helper already handles the ASP-specific differences itself, so it returns
            // itself rather than a separate object.
            get { return this; }
        }

        /// <summary>Gets a <see cref="IMsLanguage"/> object from a language-specific project.</summary>
        public IMsLanguage LanguageService
        {
            // ASP projects here expose no language service, so callers must handle null.
            get { return null; }
        }

        /// <summary>Gets a <b>List</b> of assemblies that the project references.</summary>
        public List<string> References
        {
            get { throw new InvalidOperationException(); }
        }

        /// <summary>Gets a <b>List</b> of <see cref="ClassLibrary"/> objects that the ASP project references.</summary>
        public List<IMsDotNETClassLibrary> ReferencedClassLibraries
        {
            get
            {
                if (_specificProjectHelper == null)
                {
                    throw new MStudioException(Resources.ProjectServiceNotInitialized,
                        PublicResources.ContactNationalInstruments);
                }

                List<IMsDotNETClassLibrary> classLibraries = new List<IMsDotNETClassLibrary>();
                // Only the values are returned; the keys from the web.config scan are discarded.
                foreach (IMsDotNETClassLibrary classLibrary in _specificProjectHelper.References.Values)
                {
                    classLibraries.Add(classLibrary);
                }

                return classLibraries;
            }
        }

        /// <summary>Returns a list of the <see cref="ClassLibrary"/> objects that are referenced by the current ASP web site project.</summary>
        /// <param name="project">An <see cref="EnvDTE.Project"/> object that represents the current project.</param>
        /// <returns><b>List</b> of <see cref="IMsDotNETClassLibrary"/> that represents the class libraries that are licensed.</returns>
        public List<IMsDotNETClassLibrary> GetLicensedClassLibraryReferences(EnvDTE.Project project)
        {
            ParameterCheck.NoValidation(project, "project");

            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            if (_specificProjectHelper == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            // The loader is only checked for availability here; the old-reference lookups below
            // fetch it again themselves.
            IMsDotNETClassLibraryLoader2008 loader = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;
            if (loader == null)
            {
                throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008),
                    PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // Libraries from the web.config references and from the project's assembly references
            // are both collected; a library present in both appears twice in the result.
            List<IMsDotNETClassLibrary> licensedClassLibraries = new List<IMsDotNETClassLibrary>();
            foreach (string key in _specificProjectHelper.References.Keys)
            {
                ClassLibrary classLibrary = _specificProjectHelper.References[key] as ClassLibrary;
                if (classLibrary != null && classLibrary.Licensed)
                {
                    licensedClassLibraries.Add(classLibrary);
                }
            }

            // OldReferences covers assemblies referenced directly by the project, which the
            // web.config scan in References may not report.
            foreach (string key in _specificProjectHelper.OldReferences.Keys)
            {
                ClassLibrary classLibrary = _specificProjectHelper.OldReferences[key] as ClassLibrary;
                if (classLibrary != null && classLibrary.Licensed)
                {
                    licensedClassLibraries.Add(classLibrary);
                }
            }

            return licensedClassLibraries;
        }

        /// <summary>Shows the class library dialog to the user and asks what class libraries they want to add.</summary>
        /// <param name="wizardTitle">A <b>String</b> that represents the wizard title.</param>
        /// <param name="projectExists">A <b>Boolean</b> that represents whether the project exists or not.</param>
        /// <param name="classLibraries"> A <see cref="List"/> reference that represents the Class libraries to use for this project.</param>
        /// <returns><see cref="wizardResult.wizardResultSuccess"/> if the user selected class libraries, otherwise <see cref="wizardResult.wizardResultCancel"/> if the user canceled.</returns>
        public wizardResult ShowClassLibrariesDialog(string wizardTitle, bool projectExists, List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotEmpty(wizardTitle, "wizardTitle");
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            // The caller's list is emptied even when the user cancels, so on any result other than
            // Finish it comes back empty.
            classLibraries.Clear();

            wizardResult result;
            Dictionary<string, object> environment = new Dictionary<string, object>();
            List<WizardStep> steps = new List<WizardStep>();
            steps.Add(new ClassLibraryStep(this, environment, "FAddRemoveComponentsNET", projectExists, SupportedProjectType.DotNET));

            using (WizardDialog dialog = new WizardDialog(this, wizardTitle, steps))
            {
                result = dialog.ShowDialog();
                if (result == wizardResult.wizardResultSuccess)
                {
                    // The ClassLibraryStep writes its selection into the shared environment
                    // dictionary under this key; the list is read only after Finish.
                    classLibraries.AddRange(environment["SELECTED_CLASSLIBRARIES"] as List<IMsDotNETClassLibrary>);
                    // Marking dependencies selected keeps every chosen library's prerequisites in
                    // the result, but only one level deep: dependencies of dependencies are not
                    // visited here.
                    UpdateClassLibraries(classLibraries);
                }
            }

            return result;
        }

        /// <summary>
        /// Marks each dependency of a selected class library as selected, mutating the library
        /// objects in place rather than adding entries to the list.
        /// </summary>
        private void UpdateClassLibraries(List<IMsDotNETClassLibrary> classLibraries)
        {
            foreach (IMsDotNETClassLibrary classLibrary in classLibraries)
            {
                if (classLibrary.Selected)
                {
                    foreach (IMsDotNETClassLibrary reference in classLibrary.DependencyClassLibraryList)
                    {
                        reference.Selected = true;
                    }
                }
            }
        }

        /// <summary>Shows the class library dialog to the user and asks what class libraries they want to add.</summary>
        /// <param name="wizardTitle">A <b>String</b> that represents the wizard title.</param>
        /// <param name="applicatonWizardType">A <b>String</b> that represents the type of wizard being executed.</param>
        /// <param name="projectExists">A <b>Boolean</b> that represents whether the project exists or not.</param>
        /// <param name="classLibraries"> A <see cref="List"/> reference that represents the Class libraries to use for this project.</param>
        /// <param name="customParameters"> A <see cref="Object"/> param that contains a list of parameters that need to be passed.</param>
        /// <returns><see cref="wizardResult.wizardResultSuccess"/> if the user selected class libraries, otherwise <see cref="wizardResult.wizardResultCancel"/> if the user canceled.</returns>
        public wizardResult ShowClassLibrariesDialog(string wizardTitle, string applicatonWizardType, bool projectExists, List<IMsDotNETClassLibrary> classLibraries, object[] customParameters)
        {
            ParameterCheck.ValidateNotEmpty(wizardTitle, "wizardTitle");
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            classLibraries.Clear();

            wizardResult result;
            Dictionary<string, object> environment = new Dictionary<string, object>();
            List<WizardStep> steps = new List<WizardStep>();
            steps.Add(new ClassLibraryStep(this, applicatonWizardType, environment, "FAddRemoveComponentsNET", projectExists, SupportedProjectType.DotNET, customParameters));

            using (WizardDialog dialog = new WizardDialog(this, wizardTitle, steps))
            {
                result = dialog.ShowDialog();
                if (result == wizardResult.wizardResultSuccess)
                {
                    classLibraries.AddRange(environment["SELECTED_CLASSLIBRARIES"] as List<IMsDotNETClassLibrary>);
                    UpdateClassLibraries(classLibraries);
                }
            }

            return result;
        }

        /// <summary>Updates the project with the selected class libraries.</summary>
        /// <param name="classLibraries">A <b>List</b> of <see cref="ClassLibrary"/> objects that need to be updated.</param>
        /// <param name="updateReferences"><see langword="true"/> to update references.</param>
        /// <param name="updateLicxFile"><see langword="true"/> to update licx file.</param>
        public void Update(List<IMsDotNETClassLibrary> classLibraries, bool updateReferences, bool updateLicxFile)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            // The licx file is updated before references change, so licensing entries exist by the
            // time the updater adds assemblies and the reference-change handler is suppressed.
            if (updateLicxFile)
            {
                UpdateLicxFile(classLibraries);
            }

            AspProjectUpdater updater = new AspProjectUpdater(this, _project);
            // The flag stays set only around updater.Update; if that call throws, nothing here
            // clears it, so later reference events stay ignored until something else resets it.
            Package.IgnoreHandleReferencesEvent = true;  // make sure we don't get next event

            updater.Update(classLibraries, updateReferences);

            Package.IgnoreHandleReferencesEvent = false;
        }

        /// <summary>Updates the project licx file with respect to a certain class library.</summary>
        /// <param name="classLibrary">A <see cref="IMsDotNETClassLibrary"/> that possibly needs to be updated.</param>
        public void UpdateLicxFile(IMsDotNETClassLibrary classLibrary)
        {
            ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");

            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            AspLicxUpdater updater = new AspLicxUpdater(this, _project);
            updater.Update(classLibrary);
        }

        /// <summary>Updates the project licx file with respect to the passed in class libraries.</summary>
        /// <param name="classLibraries">A <b>List</b> of <see cref="ClassLibrary"/> that possibly need to be updated.</param>
        public void UpdateLicxFile(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            AspLicxUpdater updater = new AspLicxUpdater(this, _project);
            updater.Update(classLibraries);
        }

        /// <summary>Completely resets the licx file with the contents of classLibraries. 
        /// This method removes all of the product's class library references from the licx file 
        /// before adding the current classLibraries specified by the user.</summary>
        /// <param name="classLibraries">A <b>List</b> of <see cref="ClassLibrary"/> that possibly need to be updated.</param>
        public void RefreshLicxFile(List<IMsDotNETClassLibrary> classLibraries)
        {
            ParameterCheck.ValidateNotNull(classLibraries, "classLibraries");

            if (_project == null)
            {
                throw new MStudioException(Resources.ProjectServiceNotInitialized,
                    PublicResources.ContactNationalInstruments);
            }

            // RemoveAll runs first so libraries no longer selected drop out of the licx file;
            // Update alone only adds or refreshes entries.
            AspLicxUpdater updater = new AspLicxUpdater(this, _project);
            updater.RemoveAll();
            updater.Update(classLibraries);
        }

        private static bool ContainsAspWebProjectKindGuid(List<string> projectTypeGuids)
        {
            ParameterCheck.ValidateNotNull(projectTypeGuids, "projectTypeGuids");

            foreach (string type in projectTypeGuids)
            {
                // Comparison ignores case because project type GUIDs may come back in either case;
                // matching either kind is enough to claim the project.
                if (string.Compare(type, AspWebSiteProjectKind, true) == 0 || string.Compare(type, AspWebAppProjectKind, true) == 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Hides the difference between web site and web application projects behind one shape:
        /// configured references, direct assembly references and a way to add references.
        /// </summary>
        private interface IAspSpecificProjectHelper
        {
            Dictionary<string, ClassLibrary> References
            {
                get;
            }

            Dictionary<string, ClassLibrary> OldReferences
            {
                get;
            }

            void AddReferences(List<ClassLibrary> references);
        }

        /// <summary>
        /// Shared base for both web project kinds; configured references come from the project's
        /// web.config through AspProjectUpdater.
        /// </summary>
        private abstract class AspSpecificParentProjectHelper
        {
            protected IServiceProvider _provider;

            protected Dictionary<string, ClassLibrary> GetReferencesFromWebConfig(EnvDTE.Project project)
            {
                ParameterCheck.ValidateNotNull(project, "project");
                // Only the presence of the product service is required here; the service object
                // itself is not used.
                if (!(_provider.GetService(typeof(IMsProduct)) is IMsProduct))
                {
                    throw new ServiceException(typeof(IMsProduct),
                        PublicResources.RepairOrReinstallMeasurementStudio);
                }

                AspProjectUpdater updater = new AspProjectUpdater(_provider, project);

                return updater.GetNIReferences();
            }
        }

        /// <summary>
        /// Helper for web site projects, whose references are added from the global assembly cache
        /// by full assembly name.
        /// </summary>
        private class AspWebSiteProjectHelper : AspSpecificParentProjectHelper, IAspSpecificProjectHelper
        {
            private VSWebSite _project;

            public AspWebSiteProjectHelper(IServiceProvider provider, VSWebSite project)
            {
                ParameterCheck.ValidateNotNull(project, "provider");
                ParameterCheck.ValidateNotNull(project, "project");

                _provider = provider;
                _project = project;
            }

            public Dictionary<string, ClassLibrary> References
            {
                get
                {
                    if (_project == null)
                    {
                        throw new MStudioException(Resources.ProjectServiceNotInitialized,
                             PublicResources.ContactNationalInstruments);
                    }

                    return GetReferencesFromWebConfig(_project.Project);
                }
            }

            public Dictionary<string, ClassLibrary> OldReferences
            {
                get
                {
                    if (_project == null)
                    {
                        throw new MStudioException(Resources.ProjectServiceNotInitialized,
                             PublicResources.ContactNationalInstruments);
                    }

                    IMsDotNETClassLibraryLoader2008 loader = _provider.GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;
                    if (loader == null)
                    {
                        throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008),
                            PublicResources.RepairOrReinstallMeasurementStudio);
                    }

                    Dictionary<string, ClassLibrary> references = new Dictionary<string, ClassLibrary>();
                    foreach (AssemblyReference reference in _project.References)
                    {
                        // A project reference is matched to a product library only when its name
                        // equals the library's short assembly name exactly; a null library list
                        // yields no matches.
                        ClassLibrary classLibrary = loader.MStudioClassLibraries?.FirstOrDefault(x => x is ClassLibrary && (x as ClassLibrary).AssemblyName.Name == reference.Name) as ClassLibrary;
                        if (classLibrary != null)
                        {
                            // Dictionary.Add throws if two project references share the same name.
                            references.Add(reference.Name, classLibrary);
                        }
                    }

                    return references;
                }
            }

            public void AddReferences(List<ClassLibrary> references)
            {
                ParameterCheck.ValidateNotNull(references, "references");

                if (_project == null)
                {
                    throw new MStudioException(Resources.ProjectServiceNotInitialized,
                        PublicResources.ContactNationalInstruments);
                }

                for (int count = 0; count < references.Count; count++)
                {
                    // The full assembly name, including version and public key token, is passed so
                    // the exact GAC assembly is bound.
                    _project.References.AddFromGAC(references[count].AssemblyName.FullName);
                }
            }
        }

        /// <summary>
        /// Helper for web application projects, which use the standard VSLangProj reference
        /// collection.
        /// </summary>
        private class AspWebAppProjectHelper : AspSpecificParentProjectHelper, IAspSpecificProjectHelper
        {
            private VSProject _project;

            public AspWebAppProjectHelper(IServiceProvider provider, VSProject project)
            {
                ParameterCheck.ValidateNotNull(project, "provider");
                ParameterCheck.ValidateNotNull(project, "project");

                _provider = provider;
                _project = project;
            }

            public Dictionary<string, ClassLibrary> References
            {
                get
                {
                    if (_project == null)
                    {
                        throw new MStudioException(Resources.ProjectServiceNotInitialized,
                             PublicResources.ContactNationalInstruments);
                    }

                    return GetReferencesFromWebConfig(_project.Project);
                }
            }

            public Dictionary<string, ClassLibrary> OldReferences
            {
                get
                {
                    if (_project == null)
                    {
                        throw new MStudioException(Resources.ProjectServiceNotInitialized,
                             PublicResources.ContactNationalInstruments);
                    }

                    IMsDotNETClassLibraryLoader2008 loader = _provider.GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;
                    if (loader == null)
                    {
                        throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008),
                            PublicResources.RepairOrReinstallMeasurementStudio);
                    }

                    Dictionary<string, ClassLibrary> references = new Dictionary<string, ClassLibrary>();
                    foreach (Reference reference in _project.References)
                    {
                        ClassLibrary classLibrary = loader.MStudioClassLibraries?.FirstOrDefault(x => x is ClassLibrary && (x as ClassLibrary).AssemblyName.Name == reference.Name) as ClassLibrary;
                        if (classLibrary != null)
                        {
                            references.Add(reference.Name, classLibrary);
                        }
                    }

                    return references;
                }
            }

            public void AddReferences(List<ClassLibrary> references)
            {
                // Unlike the web site helper, a null list is ignored silently instead of throwing.
                if (references != null)
                {
                    if (_project == null)
                    {
                        throw new MStudioException(Resources.ProjectServiceNotInitialized,
                            PublicResources.ContactNationalInstruments);
                    }

                    for (int count = 0; count < references.Count; count++)
                    {
                        // References.Add is given the full assembly name, so resolution depends on
                        // Visual Studio locating that assembly by name.
                        _project.References.Add(references[count].AssemblyName.FullName);
                    }
                }
            }
        }
    }
}
