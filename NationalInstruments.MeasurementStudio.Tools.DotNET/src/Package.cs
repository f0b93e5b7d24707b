using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;
using EnvDTE;
using NationalInstruments.MeasurementStudio.AssistantFramework;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.Text;
using NationalInstruments.MeasurementStudio.Tools.DotNET.MenuItems;
using NationalInstruments.MeasurementStudio.VisualStudio.Shell;
using NationalInstruments.MeasurementStudio.Win32;
using NationalInstruments.MeasurementStudio.WizardFramework;
using VSLangProj;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell.
    /// This package uses the helper classes defined inside the Managed Package Framework (MPF)
    /// to do it: it derives from the Package class that provides the implementation of the
    /// IVsPackage interface and uses the registration attributes defined in the framework to
    /// register itself and its components with the shell.
    ///
    /// To get loaded into VS, the package must be referred by &lt;Asset Type="Microsoft.VisualStudio.Package" ...&gt; in
    /// .vsixmanifest file.
    /// </summary>
    // This attribute is needed to let the shell know that this package exposes some menus.
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This shouldn't matter since they are .net framework methods.")]
    [DefaultRegistryRoot(@"Software\Microsoft\VisualStudio\14.0")]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [Guid("12cacf08-7a6a-48f5-9091-4a778ab4ba5f")]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideOptionPage(typeof(Options), "NI Measurement Studio", "Project Options", 0, 0, true)]
    [ProvideAutoLoad(UIContextGuids80.SolutionExists)]
    [ProvideAutoLoad(UIContextGuids80.NoSolution)]
    [ProvideAutoLoad("{D0E4DEEC-1B53-4cda-8559-D454583AD23B}")]
    [ProvideAutoLoad("{48EA4A80-F14E-4107-88FA-8D0016F30B9C}")]
    internal partial class Package : NationalInstruments.MeasurementStudio.VisualStudio.Shell.Package, IVsSelectionEvents, IVsSolutionEvents, IVsShellPropertyEvents, IVsSolutionLoadEvents
    {
        ProjectItemsEvents _vbProjectItemEvents;
        ProjectItemsEvents _cSharpProjectItemEvents;
        /// <summary>
        /// Reference event sources for project-based and web-site projects; their event argument
        /// types, Reference and AssemblyReference, match the parameters of OnReferenceAdded/Removed
        /// and OnAspReferenceAdded/Removed respectively.
        /// </summary>
        ReferencesEvents _referencesEvents;
        VsWebSite.AssemblyReferencesEvents _aspReferencesEvents;
        private uint _selectionEventsCookie = 0;
        private uint _solutionEventsCookie = 0;
        /// <summary>
        /// Filled by AdviseShellPropertyChanges in Initialize; it identifies the subscription that
        /// drives OnShellPropertyChange.
        /// </summary>
        private uint _shellPropertyChangesCookie = 0;
        private const string WildCard = "*";
        private const string VBProjectItemEvents = "VBProjectItemsEvents";
        private const string CSharpProjectItemsEvents = "CSharpProjectItemsEvents";
        /// <summary>
        /// Project property read by IsExampleProject to test the namespace prefixes below.
        /// </summary>
        private const string DefaultNamespacePropertyName = "DefaultNamespace";
        /// <summary>
        /// Machine registry key and value name that IsExampleProject reads to find the
        /// documentation directory that example projects must live under.
        /// </summary>
        private const string NICommonInstallerKey = @"SOFTWARE\National Instruments\Common\Installer\";
        private const string NIPubDocsDirValueName = "NIPUBDOCSDIR";
        private const string NIExamplesDefaultNamespace = "NationalInstruments.Example";
        private const string MccExamplesDefaultNamespace = "RentaZa.Examples";
        /// <summary>
        /// Project property read both as a string by GetDotNETTargetFramework and as an integer by
        /// IsTargetFrameworkSupported.
        /// </summary>
        private const string DotNETTargetFrameworkProperty = "TargetFramework";
        /// <summary>
        /// Lowest framework accepted by IsTargetFrameworkSupported; FrameworkVersionString renders
        /// it as "4.5" because only two components are given.
        /// </summary>
        internal static readonly System.Version MinimumTargetFrameworkSupported = new System.Version(4, 5);

        /// <summary>
        /// Static, so shared by every Package instance; when true, all four reference handlers
        /// return at once. UpdateOutdatedDotNETReferences sets it around its bulk updates inside
        /// try/finally so the handlers do not react to the reference changes the updater makes
        /// itself.
        /// </summary>
        static bool _ignoreHandleReferencesEvent = false;
        /// <summary>
        /// Static; when true, OnAfterBackgroundSolutionLoadComplete skips the outdated-reference
        /// scans, and that method clears it afterwards in every case, so one setting covers a
        /// single solution load.
        /// </summary>
        static bool _isCreatingNewProject = false; // this is needed to disable the adding and removing events
        /// <summary>
        /// Static and never cleared here; OnShellPropertyChange sets it before initializing event
        /// handlers, so a failure during that initialization is not retried on later property
        /// changes.
        /// </summary>
        static bool _isDteReady = false; // to ensure that package is initialized only once

        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require 
        /// any Visual Studio service because at this point the package object is created but 
        /// not sited yet inside Visual Studio environment. The place to do all the other 
        /// initialization is the Initialize method.
        /// </summary>
        public Package()
        {
        }

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating a flag to indicate if the reference events must be handled. Those events are false when there are project operations like loading project.
        /// </summary>
        public static bool IgnoreHandleReferencesEvent
        {
            get { return _ignoreHandleReferencesEvent; }
            set { _ignoreHandleReferencesEvent = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a new project is being created.
        /// </summary>
        public static bool IsCreatingNewProject
        {
            get { return _isCreatingNewProject; }
            set { _isCreatingNewProject = value; }
        }

        /// <summary>
        /// Returns the minimum supported .Net FrameworkVersion that Measurement Studio supports formatted as a string.
        /// </summary>
        public static string FrameworkVersionString
        {
            get { return MinimumTargetFrameworkSupported.ToString(); }
        }
        #endregion

        #region Static Methods
        /// <overloads>GetUserRegistryRoot</overloads>
        /// <summary>
        /// Gets the Microsoft Visual Studio user registry root.
        /// </summary>
        /// <param name="serviceProvider">Service provider to use for getting the service.</param>
        /// <returns>A locked <see cref="RegistryKey"/>.</returns>
        public static RegistryKey GetUserRegistryRoot(IServiceProvider serviceProvider)
        {
            // Resolves this package type as a service from the given provider and returns its
            // UserRegistryRoot; the resource string is the message used when that lookup fails.
            return ServiceProvider.GetService<Package>(serviceProvider, PublicResources.RepairOrReinstallMeasurementStudio).UserRegistryRoot;
        }
        #endregion

        #region Private Methods
        private DTE DTE
        {
            get
            {
                // Lazily caches the automation object; a null result is not cached, so each later
                // access retries and throws ServiceException again until the shell provides it,
                // which OnShellPropertyChange relies on to detect readiness.
                if (_dte == null)
                {
                    _dte = GetService(typeof(DTE)) as DTE;
                    if (_dte == null)
                    {
                        throw new ServiceException(typeof(DTE), PublicResources.RepairOrReinstallVisualStudio);
                    }
                }
                return _dte;
            }
        }

        private DTE _dte;
        #endregion

        /// <summary>
        /// Gets the Options instance for this package.
        /// </summary>
        public Options Options
        {
            // Fetched through the base class on every access; the callers in this class
            // dereference the result without a null check.
            get { return GetDialogPage(typeof(Options)) as Options; }
        }

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by VisualStudio.
        /// </summary>
        protected override void Initialize()
        {
            // All of Initialize sits inside one try, so any failure is reported as fatal and the
            // package disposes itself instead of staying half-initialized.
            try
            {
                // Verify the package shouldn't be zombied
                if (Zombied)
                {
                    // A zombied package skips all setup, including base initialization.
                    return;
                }

                // Initialize the base.
                base.Initialize();
                // Subscribing to shell property changes is best effort: if the shell service is
                // missing or Advise fails, the exception is swallowed and startup continues
                // without the readiness callback.
                try
                {
                    IVsShell shellService = GetService(typeof(SVsShell)) as IVsShell;
                    if (shellService == null)
                        throw new ServiceException(typeof(SVsShell), PublicResources.RepairOrReinstallVisualStudio);

                    shellService.AdviseShellPropertyChanges(this, out _shellPropertyChangesCookie);
                }
                catch
                {
                    // Something went wrong. We will just have to initialize the packge without until the DTE has been initialized.
                }

                // Initialize services, event handlers, and members.
                InitializeServices();
                InitializeMenuCommands();
            }
            catch (Exception e)
            {
                // Reports with the fatal runtime category and then disposes; the exception is not
                // rethrown to the shell.
                ExceptionHandler.HandleException(this, e, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.FatalRuntime);
                Dispose();
            }
        }

        #region IVsShellPropertyEvents Members

        /// <summary>
        /// Ignores propid and var: any shell property change is used only as a chance to test
        /// whether the automation object is available yet.
        /// </summary>
        public int OnShellPropertyChange(int propid, object var)
        {
            // Has the IDE finished loading? If so initialize the event handlers.
            if (!_isDteReady)
            {
                try
                {
                    // Should throw if DTE initialization has not completed
                    DTE dte = DTE;
                    // The flag is set before InitializeEventHandlers, so this block runs at most
                    // once even if handler setup throws; the catch below swallows both that
                    // failure and the not-ready ServiceException from the DTE property.
                    _isDteReady = true;
                    // Initialize event handlers.                    
                    InitializeEventHandlers();
                }
                catch
                {
                    // Don't worry. IDE not ready yet.
                }
            }
            
            // S_OK is returned whether or not initialization succeeded, so the shell keeps
            // delivering property events.
            return VSConstants.S_OK;
        }
        #endregion

        /// <summary>
        /// Every service type is registered with the same callback, OnCreateService, which builds
        /// the concrete instance for whichever type is requested.
        /// </summary>
        private void InitializeServices()
        {            
            // create all services
            ServiceCreatorCallback serviceCallback = OnCreateService;
            AddService(typeof(IMsDotNETRegistryKeys), serviceCallback);
            AddService(typeof(IMsDotNETProjectHelper), serviceCallback);
            AddService(typeof(IMsAspProjectHelper), serviceCallback);
            AddService(typeof(IMsDotNETClassLibraryLoader2008), serviceCallback);
            AddService(typeof(IMsDotNETDirectories), serviceCallback);
            AddService(typeof(IMsCSharpLanguage), serviceCallback);
            AddService(typeof(IMsVisualBasicLanguage), serviceCallback);
        }

        private void InitializeMenuCommands()
        {
            // Add global command handlers
            RefreshProjectLicenseFileMenuCommand.Initialize(this);            
            AddRemoveClassLibraryMenuCommand.Initialize(this);
            RefreshWebConfigFileMenuCommand.Initialize(this);
            UpdateProjectReferencesMenuCommand.Initialize(this);            
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private void UpdateReferenceEvents()
        {
            // Without the shell service the method throws rather than silently skipping.
            IMsShell shell = GetService(typeof(IMsShell)) as IMsShell;

            if (shell == null)
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // With no active project there is nothing to hook, so the method returns quietly;
            // otherwise it hands the active project to the overload of the same name.
            if (shell.ActiveProject != null)
            {
                UpdateReferenceEvents(shell.ActiveProject);
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        private void UpdateAspReferenceEvents()
        {
            // Same lookup and guard as UpdateReferenceEvents, but the active project goes to the
            // web-site overload.
            IMsShell shell = GetService(typeof(IMsShell)) as IMsShell;

            if (shell == null)
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            if (shell.ActiveProject != null)
            {
                UpdateAspReferenceEvents(shell.ActiveProject);
            }
        }

        /// <summary>
        /// This is the method that gets for the event of a new reference being added.
        /// </summary>
        /// <param name="pReference">New reference.</param>
        private void OnReferenceAdded(Reference pReference)
        {
            // The null check runs before the suppression flag, so a null reference throws even
            // while handlers are suppressed.
            ParameterCheck.ValidateNotNull(pReference, "pReference");

            if (IgnoreHandleReferencesEvent)
            {
                return;
            }

            // true marks an addition; HandleReference uses it to decide on the license check and
            // dependent references.
            HandleReference(true, pReference);
        }

        /// <summary>
        /// This is the method that gets for the event of a new reference being added.
        /// </summary>
        /// <param name="AssemblyReference">New assembly reference.</param>
        private void OnAspReferenceAdded(VsWebSite.AssemblyReference AssemblyReference)
        {
            ParameterCheck.ValidateNotNull(AssemblyReference, "AssemblyReference");
            
            if (IgnoreHandleReferencesEvent)
            {
                return;
            }

            // The web-site event gives only a strong name, so the version is parsed from it; if
            // the name is not in the four-part form, an empty version comes back and
            // HandleAspReference then matches no library.
            string version = GetVersionFromStrongName(AssemblyReference.StrongName);
            HandleAspReference(true, AssemblyReference.Name, version);
        }

        /// <summary>
        /// This is the method that gets called for the event of a reference being removed.
        /// </summary>
        /// <param name="pReference">Reference to remove.</param>
        private void OnReferenceRemoved(Reference pReference)
        {
            ParameterCheck.ValidateNotNull(pReference, "pReference");
            
            if (IgnoreHandleReferencesEvent)
            {
                return;
            }

            // false selects the removal path, where no license check or dependent-reference step
            // runs and a missing file may lead to a prompt about the licx entry.
            HandleReference(false, pReference);
        }

        /// <summary>
        /// This is the method that gets called for the event of a reference being removed.
        /// </summary>
        /// <param name="AssemblyReference">Assembly reference to remove.</param>
        private void OnAspReferenceRemoved(VsWebSite.AssemblyReference AssemblyReference)
        {
            ParameterCheck.ValidateNotNull(AssemblyReference, "AssemblyReference");
            
            if (IgnoreHandleReferencesEvent)
            {
                return;
            }

            // Parsed exactly as in OnAspReferenceAdded, so removal and addition match libraries
            // the same way.
            string version = GetVersionFromStrongName(AssemblyReference.StrongName);
            HandleAspReference(false, AssemblyReference.Name, version);
            
        }

        /// <summary>
        /// This method will check if the reference added is a NI dotNET class library
        /// and then it will add the class library to the licx file in this project.
        /// </summary>
        /// <param name="isAdded">A flag to know if the reference was added or removed.</param>
        /// <param name="reference">The added or removed references.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void HandleReference(bool isAdded, Reference reference)
        {
            ParameterCheck.ValidateNotNull(reference, "reference");

            // Only references whose name starts with the library name prefix are processed;
            // anything else returns before any service lookup.
            if (reference == null || !reference.Name.StartsWith("NationalInstruments"))
            {
                return;
            }

            IMsShell shell = GetService(typeof(IMsShell)) as IMsShell;
            if (shell == null)
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // No active project means nothing to update, so the event is dropped.
            if (shell.ActiveProject == null)
            {
                return;
            }

            IMsProjectHelper projectHelper = GetService(typeof(IMsProjectHelper)) as IMsProjectHelper;
            if (projectHelper == null)
            {
                throw new ServiceException(typeof(IMsProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // The helper is initialized with the active project on every event, so ProjectType
            // below describes that project and not one from an earlier call.
            projectHelper.Initialize(shell.ActiveProject);

            if (projectHelper.ProjectType == ProjectType.UnknownProject)
            {
                return;
            }

            // Web projects take the ASP path with the reference's own Name and Version; the
            // license, dependent-reference and licx steps below are skipped for them.
            if (projectHelper.ProjectType == ProjectType.ASPDotNET)
            {
                HandleAspReference(isAdded, reference.Name, reference.Version);
                return;
            }

            // The license check runs only on addition.
            if (isAdded)
            {
                IMsDotNETClassLibraryLoader2008 classLibraryLoader
                    = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;

                if (classLibraryLoader == null)
                {
                    throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallVisualStudio);
                }
                //since MeasurementStudio now supports OEM products,
                //we need to check that the OEM product is present
                //before we can add the reference.  This is done by
                //doing a license check for the product.
                using (LicenseManager manager = new LicenseManager(this, true))
                {
                    // Walks the libraries the loader already holds without loading them first; if
                    // none is licensed with the same path, compared case-insensitively, the loop
                    // ends and processing continues unchecked. For a match, an OemProtect edition
                    // is checked silently while any other edition may show a dialog; success
                    // breaks out and continues, failure returns and skips every later step.
                    foreach (IMsDotNETClassLibrary2 assembly
                        in classLibraryLoader.MStudioClassLibraries)
                    {
                        if (assembly.Licensed && StringUtility.CompareNoCase(assembly.Path, reference.Path))
                        {
                            if (manager.DisplayedEdition == LicensedEdition.OemProtect)
                            {
                                if (manager.CheckLicense(assembly.LowestLicensedEdition))
                                {
                                    break;
                                }

                                return;
                            }

                            if (manager.CheckLicenseAndShowDialog(assembly.LowestLicensedEdition))
                            {
                                break;
                            }

                            return;
                        }
                    }
                }
            }

            // Dependent references are added only for additions and only when the option is on;
            // this runs before the licx step.
            if (isAdded && Options.AddDependentReferences)
            {
                AddDependentReferences(reference.Path, projectHelper);
            }

            if (Options.AutomaticallyUpdateProjects)
            {
                // A reference whose file exists updates the licx file only when it is an assembly
                // reference; a missing file is handled as a broken link instead, whatever its
                // type.
                if (File.Exists(reference.Path))
                {
                    if (reference.Type == prjReferenceType.prjReferenceTypeAssembly)
                    {
                        HandleLicxFile(isAdded, reference.Path, projectHelper);
                    }
                }
                else
                {
                    HandleBrokenLink(isAdded, reference, shell.ActiveProject);
                }
            }
        }

        /// <summary>
        /// This method will check if the reference added is a ASP .NET class library
        /// and then it will add the class library to the web.config file.
        /// </summary>
        /// <param name="isAdded">A flag to know if the reference was added or removed.</param>
        /// <param name="name">The added or removed references name.</param>
        /// <param name="version">The added or removed reference version.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void HandleAspReference(bool isAdded, string name, string version)
        {
            // Both strings must be non-null; an empty version passes this check but matches no
            // library below.
            ParameterCheck.ValidateNotNull(name, "name");
            ParameterCheck.ValidateNotNull(version, "version");

            IMsShell shell = GetService(typeof(IMsShell)) as IMsShell;
            if (shell == null)
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            if (shell.ActiveProject == null)
            {
                return;
            }

            IMsProjectHelper projectHelper = GetService(typeof(IMsProjectHelper)) as IMsProjectHelper;
            if (projectHelper == null)
            {
                throw new ServiceException(typeof(IMsProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            projectHelper.Initialize(shell.ActiveProject);

            // Reached both from the ASP event handlers and from HandleReference; non-web projects
            // are ignored here.
            if (projectHelper.ProjectType != ProjectType.ASPDotNET)
            {
                return;
            }

            IMsDotNETClassLibraryLoader2008 classLibraryLoader
                = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;

            if (classLibraryLoader == null)
            {
                throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallVisualStudio);
            }

            // The loader is loaded only when its list is empty, so a list already filled by an
            // earlier call is reused as it is.
            if (classLibraryLoader.MStudioClassLibraries.Count == 0)
            {
                classLibraryLoader.Load();
            }

            ClassLibrary classLibrary = null;

            foreach (ClassLibrary c2007 in classLibraryLoader.MStudioClassLibraries)
            {
                if (name.Equals(c2007.Name, StringComparison.InvariantCultureIgnoreCase)
                    && version.Equals(c2007.AssemblyName.Version.ToString(), StringComparison.InvariantCultureIgnoreCase))
                {
                    classLibrary = c2007;
                }
            }

            if (classLibrary != null)
            {
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(classLibrary.Path);
                if (info == null)
                {
                    return;
                }

                if (string.Compare(version, info.FileVersion, true) != 0)
                {
                    return;
                }


                // Same order as in HandleReference: dependents on addition, then the licx file,
                // then web.config.
                if (isAdded && Options.AddDependentReferences)
                {
                    AddAspDependentReferences(classLibrary.Path, shell.ActiveProject);
                }

                if (Options.AutomaticallyUpdateProjects)
                {
                    // To force the update of the licx file.
                    HandleLicxFile(isAdded, classLibrary.Path, projectHelper);
                }

                if (Options.AutoUpdateWebConfig)
                {
                    IMsAspProjectHelper aspProjectHelper
                        = projectHelper.SpecificProjectHelper as IMsAspProjectHelper;

                    // The specific helper must be the ASP implementation; anything else throws
                    // ServiceException rather than skipping the web.config update.
                    if (aspProjectHelper == null)
                    {
                        throw new ServiceException(typeof(IMsAspProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
                    }

                    // Selected carries the add or remove intent into Update, which receives only
                    // this one library.
                    classLibrary.Selected = isAdded;
                    aspProjectHelper.Update(new List<IMsDotNETClassLibrary> { classLibrary }, false, true);
                }
            }
        }

        private void AddDependentReferences(string path, IMsProjectHelper projectHelper)
        {
            ParameterCheck.ValidateNotEmpty(path, "path");

            var loader = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;

            if (loader == null)
            {
                throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // Only C# and Visual Basic projects reload the loader through the project-specific
            // helper; for other types the loader's current list is searched as it stands.
            if (projectHelper.ProjectType == ProjectType.CSharp
                || projectHelper.ProjectType == ProjectType.VisualBasic)
            {
                loader.Load((IMsDotNETProjectHelper)projectHelper.SpecificProjectHelper);
            }

            foreach (IMsDotNETClassLibrary assembly in loader.MStudioClassLibraries)
            {
                // Paths are compared case-insensitively. For the first match every dependency is
                // marked Selected, and only C# and Visual Basic projects then apply them through
                // ProjectUpdater. The method returns after that first match, and does nothing when
                // no path matches.
                if (StringUtility.CompareNoCase(path, assembly.Path))
                {
                    foreach (IMsDotNETClassLibrary dependentAssembly in assembly.DependencyClassLibraryList)
                    {
                        dependentAssembly.Selected = true;
                    }
                    // Make sure this is a DotNET type of project - ASP type projects are handled separately
                    if (projectHelper.ProjectType == ProjectType.CSharp
                        || projectHelper.ProjectType == ProjectType.VisualBasic)
                    {
                        ProjectUpdater projectUpdater = new ProjectUpdater(this);
                        projectUpdater.Update(assembly.DependencyClassLibraryList);
                    }
                    return;
                }
            }
        }

        private void AddAspDependentReferences(string path, Project project)
        {
            ParameterCheck.ValidateNotEmpty(path, "path");
            ParameterCheck.ValidateNotNull(project, "project");

            var loader = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;

            if (loader == null)
            {
                throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // The service must be the concrete AspProjectHelper, because AddReferences is called
            // on that class; any other implementation yields null here and throws.
            var helper = GetService(typeof(IMsAspProjectHelper)) as Services.AspProjectHelper;
            
            if (helper == null)
            {
                throw new ServiceException(typeof(IMsAspProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // The helper is initialized with the given project before the loader is loaded through
            // it, so the library list reflects that web project.
            helper.Initialize(project);

            loader.Load((IMsAspProjectHelper)helper);

            foreach (IMsDotNETClassLibrary assembly in loader.MStudioClassLibraries)
            {
                if (StringUtility.CompareNoCase(path, assembly.Path))
                {
                    // Dependencies are converted with "as", so an entry that is not a ClassLibrary
                    // enters the list as null.
                    List<ClassLibrary> aspDependencies = new List<ClassLibrary>();
                    foreach (IMsDotNETClassLibrary dependentAssembly in assembly.DependencyClassLibraryList)
                    {
                        aspDependencies.Add(dependentAssembly as ClassLibrary);
                    }
                    helper.AddReferences(aspDependencies);
                    // Only the first library whose path matches is used.
                    break;
                }
            }
        }

        /// <summary>
        /// Updates the licx file using the reference.
        /// </summary>
        /// <param name="isAdded">A flag to indicate if the reference was added or removed.</param>
        /// <param name="referencePath">The referenced assembly path.</param>
        /// <param name="projectHelper">An instance of the project helper.</param>
        private void HandleLicxFile(bool isAdded, string referencePath, IMsProjectHelper projectHelper)
        {
            ParameterCheck.ValidateNotEmpty(referencePath, "referencePath");
            ParameterCheck.ValidateNotNull(projectHelper, "projectHelper");

            IMsDotNETClassLibraryLoader2008 loader = ServiceProvider.GetService<IMsDotNETClassLibraryLoader2008>(this, PublicResources.RepairOrReinstallMeasurementStudio);
            // The library description is read from a file beside the assembly with the same name
            // and the .msl extension; for example, C:\Lib\Foo.dll is looked up as C:\Lib\Foo.msl.
            // When the loader returns null, the licx file is left unchanged.
            IMsDotNETClassLibrary classLibrary = loader.LoadClassLibraryFromFile(Path.ChangeExtension(referencePath, ".msl"));

            if (classLibrary != null)
            {
                // A library read from its file alone lacks the licensed types its assembly holds.
                Services.AssemblyMetadataHelper.ProcessAssemblyMetadata(loader as Services.ClassLibraryLoader, new List<IMsDotNETClassLibrary> { classLibrary });
                // Selected = isAdded tells UpdateLicxFile whether to add or remove the library's
                // entries.
                classLibrary.Selected = isAdded;
                projectHelper.UpdateLicxFile(classLibrary);
            }
        }

        private void HandleBrokenLink(bool isAdded, Reference reference, Project project)
        {
            ParameterCheck.ValidateNotNull(reference, "reference");
            ParameterCheck.ValidateNotNull(project, "project");

            // Only removals of names passing IsNIReference, which needs the prefix followed by a
            // dot, are considered; broken links on addition do nothing. The user is asked only
            // when the licx file already lists the name, and the entry is removed only on Yes.
            if (!isAdded && IsNIReference(reference.Name))
            {
                DotNETLicxUpdater licxUpdater = new DotNETLicxUpdater(this, project);

                if (licxUpdater.IsInFile(reference.Name) &&
                    VsMessageBox.Show(this, Resources.BrokenLinkError, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    licxUpdater.Remove(reference.Name);
                }
            }
        }

        /// <summary>
        /// Builds a new instance for each registered service type, passing this package as its
        /// provider; any type not listed here yields null.
        /// </summary>
        private object OnCreateService(IServiceContainer container, Type serviceType)
        {
            if (serviceType == typeof(IMsDotNETRegistryKeys))
            {
                return new Services.RegistryKeys(this);
            }
            else if (serviceType == typeof(IMsDotNETProjectHelper))
            {
                return new Services.ProjectHelper(this);
            }
            else if (serviceType == typeof(IMsAspProjectHelper))
            {
                return new Services.AspProjectHelper(this);
            }
            else if (serviceType == typeof(IMsDotNETClassLibraryLoader2008))
            {
                return new Services.ClassLibraryLoader(this);
            }
            else if (serviceType == typeof(IMsDotNETDirectories))
            {
                return new Services.Directories(this);
            }            
            else if (serviceType == typeof(IMsCSharpLanguage))
            {
                return new Services.CSharpLanguage(this);
            }
            else if (serviceType == typeof(IMsVisualBasicLanguage))
            {
                return new Services.VisualBasicLanguage(this);
            }

            return null;
        }

        private void AddDotNETMxbFile(string itemPath)
        {
            ParameterCheck.ValidateNotEmpty(itemPath, "itemPath");

            IMsShell shell = GetService(typeof(IMsShell)) as IMsShell;
            if (shell == null)
            {
                throw new ServiceException(typeof(IMsShell), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // Returns quietly without an active project, or when the extension is not exactly
            // ".mxb"; the comparison is case-sensitive, so "Task.MXB" is skipped.
            if (shell.ActiveProject == null)
            {
                return;
            }

            if (Path.GetExtension(itemPath) != ".mxb")
            {
                return;
            }

            // A missing product service throws before the file is read.
            IMsProduct product = GetService(typeof(IMsProduct)) as IMsProduct;
            if (product == null)
            {
                throw new ServiceException(typeof(IMsProduct), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            // The file is parsed into a task that the using block disposes as soon as it ends;
            // parse failures propagate to the caller.
            using (MxwTask task = MxwTask.CreateFromMxbFile(MxbFile.CreateFromFile(itemPath)))
            {
            }
        }

        /// <summary>
        /// Updates the license keys in the project.licx file.
        /// </summary>
        /// <param name="project">A DotNET project which can support license keys.</param>
        private void UpdateProjectLicensing(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");

            // Nothing happens unless automatic project updates are on and the helper supports the
            // project.
            if (!Options.AutomaticallyUpdateProjects)
            {
                return;
            }

            IMsDotNETProjectHelper projectHelper = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
            if (projectHelper == null)
            {
                throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            if (!projectHelper.SupportsProject(project))
            {
                return;
            }

            projectHelper.Initialize(project);
            // Every licensed library the project references is marked Selected, so RefreshLicxFile
            // receives the full set to rebuild from rather than a single change.
            List<IMsDotNETClassLibrary> licensedClassLibraries = projectHelper.GetLicensedClassLibraryReferences(project);

            foreach (IMsDotNETClassLibrary classLibrary in licensedClassLibraries)
            {
                classLibrary.Selected = true;
            }

            projectHelper.RefreshLicxFile(licensedClassLibraries);
        }

        private void UpdateOutdatedDotNETReferences()
        {
            // Runs only when the option is on and a solution with a project collection exists.
            if (!Options.UpdateOutdatedReferences)
            {
                return;
            }

            Solution solution = DTE.Solution;
            if (solution == null)
            {
                return;
            }

            Projects projects = solution.Projects;
            if (projects == null)
            {
                return;
            }

            IMsDotNETProjectHelper projectHelper
                        = GetService(typeof(IMsDotNETProjectHelper)) as IMsDotNETProjectHelper;
            if (projectHelper == null)
            {
                throw new ServiceException(typeof(IMsDotNETProjectHelper), PublicResources.RepairOrReinstallMeasurementStudio);
            }

            ProjectUpdater projectUpdater = new ProjectUpdater(this);

            Dictionary<Project, List<ReferenceInfo>> dictionary = new Dictionary<Project, List<ReferenceInfo>>();
            Dictionary<Project, List<ReferenceInfo>> dictionaryExamples = new Dictionary<Project, List<ReferenceInfo>>();

            IMsDotNETClassLibraryLoader2008 loader
                = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;

            if (loader == null)
            {
                throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallVisualStudio);
            }

            // The loader is loaded without a project helper and then reduced to one newest library
            // per key by GetLatestAssemblies; that map is the baseline every project below is
            // compared against.
            loader.Load();

            Dictionary<string, ClassLibrary> dictionaryLibraries = GetLatestAssemblies(loader.MStudioClassLibraries);

            foreach (Project project in projects)
            {
                // A project must be supported by the helper, be a VSProject, and be absent from
                // the do-not-prompt file before its references are compared.
                if (projectHelper.SupportsProject(project))
                {
                    projectHelper.Initialize(project);
                    if (project.Object is VSProject && !DoNotPromptProjectsFileUpdater.FileContainsProject(project))
                    {
                        List<ReferenceInfo> outdatedReferences = projectUpdater.FindOutdatedReferences(projectHelper, dictionaryLibraries);

                        if (outdatedReferences.Count > 0)
                        {
                            // Outdated example projects are updated silently; all others go to the
                            // prompt. A project with no outdated references is recorded in neither
                            // map.
                            if (IsExampleProject(project))
                            {
                                dictionaryExamples.Add(project, outdatedReferences);
                            }
                            else
                            {
                                dictionary.Add(project, outdatedReferences);
                            }
                        }
                    }
                }
            }

            // Example projects, update without prompting.
            if (dictionaryExamples.Count > 0)
            {
                try
                {
                    // Suppressing reference events stops the add and remove handlers from reacting
                    // to the updater's own changes; finally restores the flag even if an update
                    // throws.
                    IgnoreHandleReferencesEvent = true;
                    foreach (Project project in dictionaryExamples.Keys)
                    {
                        projectUpdater.UpdateOutdatedProject(project, dictionaryExamples[project], dictionaryLibraries.Values.ToList());
                    }     
                }
                finally
                {
                    IgnoreHandleReferencesEvent = false;
                }
            }

            // Non example projects, prompt and update.
            if (dictionary.Count > 0)
            {
                // The wizard step receives the candidate projects and writes the user's choice
                // into data under "SELECTED_PROJECTS", which is read back after a successful run.
                Dictionary<string, object> data = new Dictionary<string, object>();
                List<WizardStep> steps = new List<WizardStep>();
                UpdateProjectReferencesStep updateProjectReferencesStep
                    = new UpdateProjectReferencesStep(this, data, dictionary, dictionaryLibraries.Values.ToList());

                steps.Add(updateProjectReferencesStep);

                using (WizardDialog dialog = new WizardDialog(this, Resources.UpdateProjectReferencesStep_Title, steps))
                {
                    wizardResult result = dialog.ShowDialog();

                    // When the user asks not to be prompted again, every prompted project is
                    // written to the do-not-prompt file, whichever way the dialog closed, and
                    // later scans skip those projects.
                    if (updateProjectReferencesStep.DontDisplayAgain)
                    {
                        List<Project> projectList = new List<Project>();
                        foreach (Project project in dictionary.Keys)
                        {
                            projectList.Add(project);
                        }
                        DoNotPromptProjectsFileUpdater.UpdateFileWithProjects(projectList);
                    }

                    if (result == wizardResult.wizardResultSuccess)
                    {
                        Dictionary<Project, List<ReferenceInfo>> selectedProjects
                            = data["SELECTED_PROJECTS"]
                                as Dictionary<Project, List<ReferenceInfo>>;

                        if (selectedProjects.Count > 0)
                        {
                            try
                            {
                                // Check for outdated, unsupported target frameworks
                                List<Project> selectedProjectList = new List<Project>();
                                foreach (Project project in selectedProjects.Keys)
                                {
                                    selectedProjectList.Add(project);
                                }
                                // The framework check warns at most once for the whole selection
                                // and does not stop the update; it sits inside the try, so the
                                // flag is still cleared if it throws.
                                CheckDotNETTargetFramework(this, selectedProjectList);

                                IgnoreHandleReferencesEvent = true;
                                foreach (Project project in selectedProjects.Keys)
                                {
                                    projectUpdater.UpdateOutdatedProject(project, selectedProjects[project], dictionaryLibraries.Values.ToList());
                                }
                            }
                            finally
                            {
                                IgnoreHandleReferencesEvent = false;
                            }
                        }
                    }
                }
            }
        }

        private bool IsExampleProject(Project project)
        {
            // A project counts as an example only when its default namespace starts with either
            // example prefix constant, ignoring case, and its project file path starts with the
            // documentation directory from the machine registry. With a directory value of
            // C:\Docs\, a project at C:\Docs\Ex\A\A.csproj qualifies if its namespace also
            // matches, while the same project under C:\Work\ does not.
            Property defaultNamespace = project.Properties.Item(DefaultNamespacePropertyName);
            if (defaultNamespace == null)
            {
                return false;
            }

            string defaultNamespaceValue = defaultNamespace.Value as string;
            if (defaultNamespaceValue == null)
            {
                return false;
            }

            // Reads under HKEY_LOCAL_MACHINE; without the key, the value, or a non-empty string in
            // it, no project is treated as an example, so every outdated project goes to the
            // prompt.
            RegistryKey commonInstallerKey = Registry.LocalMachine.OpenSubKey(NICommonInstallerKey);
            if (commonInstallerKey == null)
            {
                return false;
            }

            if (!RegistryUtility.ValueExists(commonInstallerKey, NIPubDocsDirValueName))
            {
                return false;
            }

            string registryValueNIPubDocsDir = RegistryUtility.GetStringValue(commonInstallerKey, NIPubDocsDirValueName);

            if (string.IsNullOrEmpty(registryValueNIPubDocsDir))
            {
                return false;
            }

            bool defaultNamespaceStartsWithNIExamples = defaultNamespaceValue.StartsWith(
                NIExamplesDefaultNamespace,
                StringComparison.OrdinalIgnoreCase);

            bool defaultNamespaceStartsWithMccExamples = defaultNamespaceValue.StartsWith(
                MccExamplesDefaultNamespace,
                StringComparison.OrdinalIgnoreCase);

            bool defaultNamespacesStartsWith = defaultNamespaceStartsWithNIExamples || defaultNamespaceStartsWithMccExamples;

            bool projectFilePathStartsWith = project.FileName.StartsWith(
                registryValueNIPubDocsDir,
                StringComparison.OrdinalIgnoreCase);

            return defaultNamespacesStartsWith && projectFilePathStartsWith;
        }

        private void UpdateOutdatedAspReferences()
        {
            // Gated by the web.config option; the same option is turned off below if the user opts
            // out, after which this scan no longer runs.
            if (!Options.AutoUpdateWebConfig)
            {
                return;
            }

            Solution solution = DTE.Solution;
            if (solution == null)
            {
                return;
            }

            Projects projects = solution.Projects;
            if (projects == null)
            {
                return;
            }

            IMsAspProjectHelper projectHelper
                        = ServiceProvider.GetService<IMsAspProjectHelper>(this, PublicResources.RepairOrReinstallMeasurementStudio);

            Dictionary<Project, List<AspReferenceInfo>> dictionary
                    = new Dictionary<Project, List<AspReferenceInfo>>();

            IMsDotNETClassLibraryLoader2008 loader
                = GetService(typeof(IMsDotNETClassLibraryLoader2008)) as IMsDotNETClassLibraryLoader2008;

            if (loader == null)
            {
                throw new ServiceException(typeof(IMsDotNETClassLibraryLoader2008), PublicResources.RepairOrReinstallVisualStudio);
            }

            loader.Load();

            Dictionary<string, ClassLibrary> dictionaryLibraries = GetLatestAssemblies(loader.MStudioClassLibraries);

            foreach (Project project in projects)
            {
                if (projectHelper.SupportsProject(project))
                {
                    projectHelper.Initialize(project);

                    // A fresh AspProjectUpdater per project finds that project's references that
                    // are older than the latest-library map.
                    AspProjectUpdater aspProjectUpdater = new AspProjectUpdater(this, project);
                    List<AspReferenceInfo> outdatedReferences = aspProjectUpdater.FindOutdatedReferences(dictionaryLibraries);

                    if (outdatedReferences.Count > 0)
                    {
                        dictionary.Add(project, outdatedReferences);
                    }
                }
            }

            if (dictionary.Count > 0)
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                List<WizardStep> steps = new List<WizardStep>();
                UpdateAspProjectReferencesStep updateAspProjectReferencesStep
                    = new UpdateAspProjectReferencesStep(this, data, dictionary, dictionaryLibraries.Values.ToList());

                steps.Add(updateAspProjectReferencesStep);

                using (WizardDialog dialog = new WizardDialog(this, Resources.UpdateAspProjectReferencesStep_Title, steps))
                {
                    wizardResult result = dialog.ShowDialog();
                    
                    if (updateAspProjectReferencesStep.DontDisplayAgain)
                    {
                        // Unlike the project-reference scan, opting out here disables automatic
                        // web.config updates for all projects instead of recording individual
                        // ones.
                        Options.AutoUpdateWebConfig = false;
                    }

                    if (result == wizardResult.wizardResultSuccess)
                    {
                        Dictionary<Project, List<AspReferenceInfo>> selectedProjects
                            = data["SELECTED_PROJECTS"]
                                as Dictionary<Project, List<AspReferenceInfo>>;

                        if (selectedProjects.Count > 0)
                        {
                            foreach (Project project in selectedProjects.Keys)
                            {
                                List<AspReferenceInfo> referenceList = selectedProjects[project];
                                Dictionary<string, ClassLibrary> assemblies = new Dictionary<string, ClassLibrary>();

                                // Each reference name must be a key of dictionaryLibraries and
                                // occur only once in the list; otherwise the indexer or Add
                                // throws.
                                foreach (AspReferenceInfo referenceInfo in referenceList)
                                {
                                    assemblies.Add(referenceInfo.Name, dictionaryLibraries[referenceInfo.Name]);
                                }

                                AspProjectUpdater aspProjectUpdater = new AspProjectUpdater(this, project);
                                // Unlike the non-web update, no reference-event suppression
                                // surrounds this call.
                                aspProjectUpdater.UpdateOutdatedReferences(assemblies, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the latest assemblies.  This may be expanded to search for multiple different versions.
        /// </summary>
        /// <param name="libraries">Ordinarily, the set of libraries to loop through.</param>
        /// <returns>Ordinarily a collection containing one library corresponding to the key value.</returns>
        public static Dictionary<string, ClassLibrary> GetLatestAssemblies(List<IMsDotNETClassLibrary> libraries)
        {
            Dictionary<string, ClassLibrary> dictionary = new Dictionary<string, ClassLibrary>();

            // Every element must be a ClassLibrary because the foreach casts each one; null
            // entries are skipped, and keys come from ClassLibrary.GetDictionaryKey of the
            // assembly name.
            foreach (ClassLibrary library in libraries)
            {
                if (library != null)
                {
                    string itemKey = ClassLibrary.GetDictionaryKey(library.AssemblyName);
                    if (dictionary.Keys.Contains(itemKey))
                    {
                        ClassLibrary library2007 = dictionary[itemKey];
                        if (library2007 != null)
                        {
                            if (library.AssemblyName.Version > library2007.AssemblyName.Version && library2007.PublicKeyToken == library.PublicKeyToken)
                            {
                                dictionary[itemKey] = library;
                            }
                        }
                    }
                    else
                    {
                        dictionary.Add(itemKey, library);
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Determines if an assembly is a NI broken link.
        /// </summary>
        /// <param name="name">Assembly name.</param>
        /// <returns>Boolean value indicating whether the assembly is an NI broken link.</returns>
        public static bool IsNIReference(string name)
        {
            // Needs the prefix followed by a dot, so a name that is exactly the prefix, or that
            // continues without the dot, gives false, as does null.
            return name != null && name.StartsWith("NationalInstruments.");
        }

        /// <overloads>GetDotNETTargetFramework</overloads>
        /// <include file='CSharpCodeDoc.xml' path='CSharpCodeDoc/Package/GetDotNETTargetFramework/Overload[@name="Project"]/*'/>
        public static string GetDotNETTargetFramework(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            return GetTargetFramework(project, DotNETTargetFrameworkProperty);
        }
        
        private static string GetTargetFramework(Project project, string targetFrameworkPropertyName)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            ParameterCheck.ValidateNotEmpty(targetFrameworkPropertyName, "targetFrameworkPropertyName");
            string value = string.Empty;
            // Returns the property's value converted to a string, or an empty string when Item
            // returns null; Convert.ToString also turns a null value into an empty string.
            Property property = project.Properties.Item(targetFrameworkPropertyName);                
            if (property != null)
            {
                value = Convert.ToString(property.Value);
            }
            return value;
        }

        /// <overloads>IsDotNETTargetFramework</overloads>
        /// <include file='CSharpCodeDoc.xml' path='CSharpCodeDoc/Package/IsDotNETTargetFramework/Overload[@name="Project"]/*'/>
        public static bool IsDotNETTargetFramework(Project project)
        {
            ParameterCheck.ValidateNotNull(project, "project");
            return IsTargetFrameworkSupported(project);
        }

        /// <overloads>CheckDotNETTargetFramework</overloads>
        /// <include file='CSharpCodeDoc.xml' path='CSharpCodeDoc/Package/CheckDotNETTargetFramework/Overload[@name="Project"]/*'/>
        public static void CheckDotNETTargetFramework(IServiceProvider serviceProvider, Project project)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(project, "project");
            // The string only has to be non-null for CheckTargetFramework; whether the framework
            // is supported is judged from the project's numeric property.
            string value = GetDotNETTargetFramework(project);
            CheckTargetFramework(serviceProvider, value, project);
        }
        /// <include file='CSharpCodeDoc.xml' path='CSharpCodeDoc/Package/CheckDotNETTargetFramework/Overload[@name="ProjectList"]/*'/>
        public static void CheckDotNETTargetFramework(IServiceProvider serviceProvider, List<Project> projects)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(projects, "projects");
            foreach (Project project in projects)
            {
                // Shows one upgrade warning at the first unsupported project and stops, so several
                // unsupported projects still produce a single message, and all-supported lists
                // produce none.
                if (!IsDotNETTargetFramework(project))
                {
                    string message = string.Format(Resources.DotNETTargetFrameworkUpgradeWarning, FrameworkVersionString);
                    VsMessageBox.Show(serviceProvider, message, MessageBoxIcon.Warning);
                    break;
                }
            }
        }

        private static void CheckTargetFramework(IServiceProvider serviceProvider, string value, Project project)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, "serviceProvider");
            ParameterCheck.ValidateNotNull(value, "value");

            if (!IsTargetFrameworkSupported(project))
            {
                // The single-project path uses a different resource message from the list
                // overload, filled with the same minimum version string.
                string message = string.Format(Resources.DotNETTargetFrameworkWarning, FrameworkVersionString);
                VsMessageBox.Show(serviceProvider, message, MessageBoxIcon.Warning);
            }
        }

        private static bool IsTargetFrameworkSupported(Project project)
        {
            int registryValue = 0;

            try
            {
                // Any failure reading or converting the property, such as a missing property or a
                // non-numeric value, leaves registryValue at 0, which VersionHelper then maps like
                // any other value.
                registryValue = Convert.ToInt32(project.Properties.Item(DotNETTargetFrameworkProperty).Value);
            }
            catch (Exception)
            {
                // In case the property is not found
            }

            return Services.VersionHelper.GetFrameworkVersion(registryValue) >= MinimumTargetFrameworkSupported;
        }
        #region Private Methods
        private string GetVersionFromStrongName(string strongName)
        {
            ParameterCheck.ValidateNotNull(strongName, "strongName");
            string[] splitseps = Regex.Split(strongName, ",");
            if (splitseps.Length == 4)
            {
                return splitseps[1].Trim().Replace("Version=", string.Empty);
            }
            return string.Empty;
        }
        #endregion

        #region IVsSolutionEvents Members

        public int OnAfterOpenProject(IVsHierarchy pHierarchy, int fAdded)
        {
            // Hooks both project-style and web-site reference events for each opened project once
            // its hierarchy resolves to an automation project; a null hierarchy or project is
            // ignored.
            if (pHierarchy != null)
            {
                Project project = NationalInstruments.MeasurementStudio.VisualStudio.Shell.VsUtilities.GetProject(pHierarchy);
                if (project != null)
                {
                    UpdateReferenceEvents(project);
                    UpdateAspReferenceEvents(project);
                }
            }

            return VSConstants.S_OK;
        }

        /// <summary>
        /// The remaining solution events need no action and just return S_OK.
        /// </summary>
        public int OnAfterCloseSolution(object pUnkReserved)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterLoadProject(IVsHierarchy pStubHierarchy, IVsHierarchy pRealHierarchy)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterOpenSolution(object pUnkReserved, int fNewSolution)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseProject(IVsHierarchy pHierarchy, int fRemoved)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeCloseSolution(object pUnkReserved)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeUnloadProject(IVsHierarchy pRealHierarchy, IVsHierarchy pStubHierarchy)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryCloseProject(IVsHierarchy pHierarchy, int fRemoving, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryCloseSolution(object pUnkReserved, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }

        public int OnQueryUnloadProject(IVsHierarchy pRealHierarchy, ref int pfCancel)
        {
            return VSConstants.S_OK;
        }
        #endregion

        #region IVsSelectionEvents Members

        /// <summary>
        /// Selection events need no action here; each returns S_OK.
        /// </summary>
        public int OnCmdUIContextChanged(uint dwCmdUICookie, int fActive)
        {
            return VSConstants.S_OK;
        }

        public int OnElementValueChanged(uint elementid, object varValueOld, object varValueNew)
        {
            return VSConstants.S_OK;
        }

        public int OnSelectionChanged(
            IVsHierarchy pHierOld,
            uint itemidOld,
            IVsMultiItemSelect pMISOld,
            ISelectionContainer pSCOld,
            IVsHierarchy pHierNew,
            uint itemidNew,
            IVsMultiItemSelect pMISNew,
            ISelectionContainer pSCNew)
        {
            return VSConstants.S_OK;
        }

        #endregion

        #region IVsSolutionLoadEvents members

        /// <summary>
        /// Solution load events before completion need no action; only
        /// OnAfterBackgroundSolutionLoadComplete does work.
        /// </summary>
        public int OnBeforeOpenSolution(string pszSolutionFilename)
        {
            return VSConstants.S_OK;
        }

        public int OnBeforeBackgroundSolutionLoadBegins()
        {
            return VSConstants.S_OK;
        }

        public int OnQueryBackgroundLoadProjectBatch(out bool pfShouldDelayLoadToNextIdle)
        {
            // false lets the shell load each project batch now rather than deferring it to a later
            // idle period.
            pfShouldDelayLoadToNextIdle = false;
            return VSConstants.S_OK;
        }

        public int OnBeforeLoadProjectBatch(bool fIsBackgroundIdleBatch)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterLoadProjectBatch(bool fIsBackgroundIdleBatch)
        {
            return VSConstants.S_OK;
        }

        public int OnAfterBackgroundSolutionLoadComplete()
        {
            if (!IsCreatingNewProject)
            {
                // Both scans share one try, so an exception in the project scan also skips the web
                // scan; every exception is swallowed.
                try
                {
                    UpdateOutdatedDotNETReferences();
                    UpdateOutdatedAspReferences();
                }
                catch
                {
                }
            }

            // Cleared every time, so the next solution load is scanned normally.
            IsCreatingNewProject = false;

            return VSConstants.S_OK;
        }

        #endregion IVsSolutionLoadEvents
    }

}
