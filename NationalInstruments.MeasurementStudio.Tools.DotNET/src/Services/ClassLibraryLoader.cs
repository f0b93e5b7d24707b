using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.VisualStudio.TemplateWizard;
using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces86;
using NationalInstruments.MeasurementStudio.Interfaces90;
using NationalInstruments.MeasurementStudio.Text;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET.Services
{
    /// <summary>
    /// Loads the class library information.
    /// </summary>
    internal class ClassLibraryLoader : ServiceProvider, IMsDotNETClassLibraryLoader2008
    {
        #region Fields

        private const char WildCard = '*';

        private const string DottedDllExtension = ".dll";

        private const string StandardEdition = "Standard";

        private const string ProfessionalEdition = "Professional";

        private const string EnterpriseEdition = "Enterprise";

        // all the class libraries associated with our add-in
        private List<IMsDotNETClassLibrary> _mstudioClassLibraries;

        #endregion

        #region Constructors

        public ClassLibraryLoader(IServiceProvider serviceProvider) : base(serviceProvider)
        {
            ParameterCheck.ValidateNotNull(serviceProvider, nameof(serviceProvider));
            _mstudioClassLibraries = new List<IMsDotNETClassLibrary>();
        }

        #endregion

        #region Public methods

        public List<IMsDotNETClassLibrary> AllClassLibraries => MStudioClassLibraries;

        public List<IMsDotNETClassLibrary> MStudioClassLibraries => _mstudioClassLibraries;

        private void Clear()
        {
            MStudioClassLibraries.Clear();
        }

        /// <summary>
        /// Rebuilds the whole list on every call. The order matters: direct dependency lists need
        /// every library loaded, the dependents pass reads the original Dependencies,
        /// UpdateDependencies then widens Dependencies, and the edition filter re-initializes
        /// libraries after all lists are filled.
        /// </summary>
        public void Load()
        {
            Clear();

            var registryKeyQueries = GetService(typeof(IMsDotNETRegistryKeys)) as IMsDotNETRegistryKeys;
            LoadClassLibrariesFromDirs(Directories.GetClassLibraryDirectories(registryKeyQueries));
            // Must run before UpdateDependencies, because that step appends indirect assembly
            // files to Dependencies and this pass relies on the original list.
            UpdateDependenciesList();
            // Also reads cl.Dependencies, so it must run before UpdateDependencies grows those
            // lists.
            UpdateDependentsList();
            UpdateDependencies();
            // Runs last, so hidden libraries still appear in other libraries' dependency and
            // dependent lists.
            FilterLibrariesBasedOnEdition();
        }

        public void Reset()
        {
            // Only loads when the list is empty, so an earlier load is reused and only the
            // selections are cleared.
            if (MStudioClassLibraries.Count == 0)
            {
                Load();
            }

            foreach (IMsDotNETClassLibrary msDotNETClassLibrary in MStudioClassLibraries)
            {
                ((ClassLibrary)msDotNETClassLibrary).Selected = false;
            }
        }

        /// <summary>
        /// This method is used to determine if the edition
        /// of Measurement Studio installed on the dev machine
        /// is Professional or Enterprise and remove the
        /// assemblies that do not belong to this edition.
        /// </summary>
        private void FilterLibrariesBasedOnEdition()
        {
            // The edition comes from the license manager, which is disposed once the filter has
            // run.
            using (var licenseManager = new LicenseManager(this, true))
            {
                LicensedEdition licensedEdition = licenseManager.EditionWithConcurrentCheckout;

                foreach (ClassLibrary cl in MStudioClassLibraries)
                {
                    // Only the assemblies that are licensed for the SKU
                    // should be shown in the UI.
                    if (!cl.IsLicensedEdition(licensedEdition))
                    {
                        // The library stays in the list, hidden and not selected by default, so
                        // dependency lookups can still find it.
                        cl.Visible = false;
                        cl.SelectedByDefault = false;
                        // Since these were set explicitly by the Class Library
                        // we need to reload the class library.
                        cl.Initialize(false);
                    }
                }
            }
        }

        /// <summary>
        /// This overload is used to initialize the dictionary used for unloaded projects.
        /// </summary>
        public void Load(SupportedProjectType projectType)
        {
            ParameterCheck.ValidateEnum(projectType, nameof(projectType));
            Load();
        }

        /// <summary>
        /// This overload is used to initilize the dictionary used for .NET projects.
        /// </summary>
        public void Load(IMsDotNETProjectHelper projectHelper)
        {
            ParameterCheck.ValidateNotNull(projectHelper, nameof(projectHelper));
            Load(SupportedProjectType.DotNET);
            var references = (projectHelper as ProjectHelper)?.ReferencedClassLibraries;
            InitializeClassLibraries(references);
        }

        public void Load(IMsAspProjectHelper projectHelper)
        {
            ParameterCheck.ValidateNotNull(projectHelper, nameof(projectHelper));
            Load(SupportedProjectType.ASP);
            var references = (projectHelper as AspProjectHelper)?.ReferencedClassLibraries;
            InitializeClassLibraries(references);
        }

        private void InitializeClassLibraries(List<IMsDotNETClassLibrary> references)
        {
            // With null references (for example when the helper is not the expected concrete
            // type), libraries keep the state that Load gave them.
            if (references != null)
            {
                // Initialize now that we filled the dependency lists.
                foreach (IMsDotNETClassLibrary library in AllClassLibraries)
                {
                    // Matches by reference, so a referenced library only counts if it is the same
                    // object as the one in the loaded list.
                    if ((references?.FirstOrDefault(x => x == library)) != null)
                    {
                        library.Initialize(true);
                    }
                    else
                    {
                        library.Initialize(false);
                    }
                }
            }
        }

        public void Load(IMsVCProjectHelper2008 projectHelper)
        {
            // Projects of this helper type are not supported by this loader.
            throw new InvalidOperationException();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Load all class libraries found in the list of directories.
        /// </summary>
        private void LoadClassLibrariesFromDirs(List<Tuple<string, Version>> list)
        {
            ParameterCheck.ValidateNotNull(list, nameof(list));

            // Tracks directories already scanned, so a directory listed twice, for example under
            // two framework versions, is loaded only once, with the first version.
            var directoriesLoaded = new List<string>();

            foreach (Tuple<string, Version> item in list)
            {
                string dir = item.Item1;

                // Make sure the directory exists
                if (Directory.Exists(dir) && !directoriesLoaded.Contains(dir))
                {
                    directoriesLoaded.Add(dir);
                    Version versionForDir = item.Item2;
                    // For each class library that we can find in the directory.
                    foreach (string fileName in Directory.GetFiles(dir, $"{WildCard}.msl"))
                    {    // Load the class library.
                        if (LoadClassLibraryFromFile(fileName) is ClassLibrary cl)
                        {
                            cl.TargetFrameworkVersion = versionForDir;
                            // Duplicates are detected by the .dll path. The first library found at
                            // a path wins.
                            if (!ClassLibrariesContains(cl))
                            {
                                MStudioClassLibraries.Add(cl);
                            }
                        }
                    }
                }
            }

            // Process any MSDotNETAssemblyMetadata attributes that we find in the class libraries.
            AssemblyMetadataHelper.ProcessAssemblyMetadata(this, MStudioClassLibraries);
        }

        /// <summary>
        /// Load a class library from an .msl file.
        /// </summary>
        public IMsDotNETClassLibrary LoadClassLibraryFromFile(string fileName)
        {
            // Stays null when the file is missing, fails to deserialize or lacks a name or title,
            // and callers skip it.
            ClassLibrary classLibrary = null;

            try
            {
                // I need to make sure the xml file exists in the directory that was passed in.
                if (System.IO.File.Exists(fileName))
                {
                    using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    {
                        var xmlSerializer = new XmlSerializer(typeof(DotNETComponent));
                        DotNETComponent dotNetComponent = xmlSerializer.Deserialize(fileStream) as DotNETComponent;

                        // There are two cases where there could be errors in the class library.
                        // Either the class library doesn't exist, or part of the .msl is not formatted correctly.
                        if (!DotNETComponentHasErrors(dotNetComponent))
                        {
                            // Now that we know the xml file exists, we can instantiate a class library.
                            classLibrary = new ClassLibrary();
                            classLibrary.Assembly = dotNetComponent.Assembly;
                            classLibrary.Visible = dotNetComponent.Visible;
                            classLibrary.SelectedByDefault = dotNetComponent.SelectedByDefault;
                            classLibrary.Licensed = dotNetComponent.Licensed;
                            classLibrary.Title = dotNetComponent.Title;
                            classLibrary.Description = dotNetComponent.Description;
                            // Copy rejects null collections, so a description file without these
                            // lists throws, is reported, and yields null.
                            classLibrary.Dependencies = Copy(dotNetComponent.Dependencies);
                            classLibrary.ThirdPartyDependencies = Copy(dotNetComponent.ThirdPartyDependencies);
                            classLibrary.Namespaces = Copy(dotNetComponent.Namespaces);
                            classLibrary.ProjectTypesWithLibraryUnchecked = Copy(dotNetComponent.ProjectTypesWithLibraryUnchecked);
                            classLibrary.SupportedProjectTypes = TranslateSupportedProjectTypes(dotNetComponent.SupportedProjectTypes);
                            classLibrary.LicensedEditions = TranslateLicensedEditions(dotNetComponent.LicensedEditions);
                            // Initialize runs before Path is set, so anything it computes cannot
                            // depend on the path.
                            classLibrary.Initialize();
                            classLibrary.Directory = System.IO.Path.GetDirectoryName(fileName);
                            // The assembly is expected next to the .msl file with the same base
                            // name, for example Foo.msl becomes Foo.dll.
                            classLibrary.Path = System.IO.Path.ChangeExtension(fileName, DottedDllExtension);

                            // I need to make sure that the dll exists.
                            if (!File.Exists(classLibrary.Path))
                            {
                                // A library with no .dll keeps its entry but gets no WebConfig or
                                // AssemblyName.
                                classLibrary.Path = string.Empty; // Set path to empty so IsInstalled has the correct return value.
                                classLibrary.Visible = false; // Set Visible to false so the class library does not appear in the Measurement Studio - Setup Assignment list or the Solution Explorer
                            }
                            else
                            {
                                classLibrary.WebConfig = new ClassLibrary.AspWebConfig(dotNetComponent.HttpHandler, dotNetComponent.Control, classLibrary);
                                // GetAssemblyName throws on a file that is not a valid assembly.
                                // The catch below reports it and drops the library.
                                classLibrary.AssemblyName = AssemblyName.GetAssemblyName(classLibrary.Path);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Any failure is reported and the file is skipped instead of stopping the whole
                // load.
                ExceptionHandler.HandleException(this, exception, PublicResources.RepairOrReinstallMeasurementStudio, ErrorType.ProjectSystemError);
                classLibrary = null;
            }

            return classLibrary;
        }

        private bool DotNETComponentHasErrors(DotNETComponent dotNETComponent)
        {
            return (dotNETComponent == null || string.IsNullOrWhiteSpace(dotNETComponent.Name) || string.IsNullOrWhiteSpace(dotNETComponent.Title));
        }

        /// <summary>
        /// Check if the class libraries dictionary contains a class library with this path.
        /// </summary>
        private bool ClassLibrariesContains(IMsDotNETClassLibrary classLibrary)
        {
            ParameterCheck.ValidateNotNull(classLibrary, nameof(classLibrary));
            foreach (IMsDotNETClassLibrary mcl in AllClassLibraries)
            {
                // Plain ordinal comparison, so paths that differ only in case count as different
                // libraries.
                if (mcl.Path == classLibrary.Path)
                {
                    return true;
                }
            }

            return false;
        }

        private SupportedProjectType TranslateSupportedProjectTypes(StringCollection supportedProjectTypeNames)
        {
            // DotNET is always included. Any entry that contains "Asp" anywhere also adds ASP, and
            // the check is case-sensitive.
            var supportedProjectTypes = SupportedProjectType.DotNET;
            if (supportedProjectTypeNames != null)
            {
                foreach (string supportedProjectTypeName in supportedProjectTypeNames)
                {
                    if (!string.IsNullOrWhiteSpace(supportedProjectTypeName) && supportedProjectTypeName.Contains("Asp"))
                    {
                        supportedProjectTypes |= SupportedProjectType.ASP;
                    }
                }
            }

            return supportedProjectTypes;
        }

        private LicensedEdition TranslateLicensedEditions(StringCollection licensedEditionNames)
        {
            // A list with only unknown names leaves the result Unlicensed. An empty list means
            // every edition.
            var licensedEditions = LicensedEdition.Unlicensed;

            // A null collection throws here, inside the caller's try block.
            if (licensedEditionNames.Count > 0)
            {
                foreach (string licensedEdition in licensedEditionNames)
                {
                    // Exact, case-sensitive matches. Any other spelling is ignored.
                    if (licensedEdition == StandardEdition)
                    {
                        licensedEditions |= LicensedEdition.Standard;
                    }
                    else if (licensedEdition == ProfessionalEdition)
                    {
                        licensedEditions |= LicensedEdition.Professional;
                    }
                    else if (licensedEdition == EnterpriseEdition)
                    {
                        licensedEditions |= LicensedEdition.Enterprise;
                    }
                }
            }
            else
            {
                licensedEditions = LicensedEdition.Standard | LicensedEdition.Professional | LicensedEdition.Enterprise;
            }

            return licensedEditions;
        }

        /// <summary>
        /// Converts a DotNETAssemblyList to a list of assembly files, skipping blank rows.
        /// </summary>
        private List<IMsDotNETAssemblyFile> Copy(DotNETAssemblyList collection)
        {
            ParameterCheck.ValidateNotNull(collection, nameof(collection));

            var assemblyFiles = new List<IMsDotNETAssemblyFile>();

            foreach (AssemblyFile assemblyFile in collection)
            {   // Make sure they didn't add blank row.
                if (!string.IsNullOrEmpty(assemblyFile.Name))
                {
                    assemblyFiles.Add(assemblyFile);
                }
            }

            return assemblyFiles;
        }

        /// <summary>
        /// Converts a StringCollection to a list of strings, skipping blank rows.
        /// </summary>
        private List<string> Copy(StringCollection collection)
        {
            ParameterCheck.ValidateNotNull(collection, nameof(collection));

            var list = new List<string>();

            foreach (string str in collection)
            {  // Make sure they didn't add a blank row.
                if (!string.IsNullOrEmpty(str))
                {
                    list.Add(str);
                }
            }

            return list;
        }

        private void UpdateDependenciesList()
        {
            for (int i = 0; i < AllClassLibraries.Count; i++)
            {
                UpdateDependenciesList(i, AllClassLibraries[i]);
            }
        }

        private void UpdateDependenciesList(int indexOfOriginalClassLibrary, IMsDotNETClassLibrary classLibrary)
        {
            ParameterCheck.ValidateRange(indexOfOriginalClassLibrary, int.MinValue, int.MaxValue, nameof(indexOfOriginalClassLibrary));
            ParameterCheck.ValidateNotNull(classLibrary, nameof(classLibrary));

            // The candidate whose token matches this one is preferred. Without such a match, the
            // first library with the same name is used.
            string publicKeyToken = ((ClassLibrary)AllClassLibraries[indexOfOriginalClassLibrary]).PublicKeyToken;

            foreach (AssemblyFile dependency in classLibrary.Dependencies)
            {
                // First, check if it is a class library.  We only care about class libraries
                ClassLibrary classLibraryDependency = AllClassLibraries.FirstOrDefault(x => publicKeyToken.Equals(((ClassLibrary)x).PublicKeyToken, StringComparison.InvariantCultureIgnoreCase) && dependency.Name.Equals(x.Name, StringComparison.InvariantCultureIgnoreCase)) as ClassLibrary;

                // If we didn't find the class library then we must not be the same version.
                if (classLibraryDependency == null)
                {
                    classLibraryDependency = AllClassLibraries.FirstOrDefault(x => dependency.Name.Equals(x.Name, StringComparison.InvariantCultureIgnoreCase)) as ClassLibrary;
                }

                // If the dependency is a class library we need to recursively check its dependencies.
                if (classLibraryDependency != null && !AllClassLibraries[indexOfOriginalClassLibrary].DependencyClassLibraryList.Contains(classLibraryDependency))
                {
                    AllClassLibraries[indexOfOriginalClassLibrary].DependencyClassLibraryList.Add(classLibraryDependency);
                    // Recursively find all the indirect dependencies for a class library.
                    UpdateDependenciesList(indexOfOriginalClassLibrary, classLibraryDependency);
                }
            }
        }

        private void UpdateDependentsList()
        {
            for (int i = 0; i < AllClassLibraries.Count; i++)
            {
                UpdateDependentsList(i, AllClassLibraries[i]);
            }
        }

        private void UpdateDependentsList(int indexOfOriginalClassLibrary, IMsDotNETClassLibrary classLibrary)
        {
            // This range check accepts any int value.
            ParameterCheck.ValidateRange(indexOfOriginalClassLibrary, int.MinValue, int.MaxValue, nameof(indexOfOriginalClassLibrary));
            ParameterCheck.ValidateNotNull(classLibrary, nameof(classLibrary));

            foreach (ClassLibrary cl in AllClassLibraries)
            {
                foreach (IMsDotNETAssemblyFile dependency in cl.Dependencies)
                {
                    // A dependent is counted only if it sits in the same directory as the original
                    // library, so copies for other framework versions are kept separate.
                    if (StringUtility.CompareNoCase(((AssemblyFile)dependency).Name, classLibrary.Name) && StringUtility.CompareNoCase(AllClassLibraries[indexOfOriginalClassLibrary].Directory, cl.Directory))
                    {
                        if (AllClassLibraries[indexOfOriginalClassLibrary].DependentClassLibraryList.Contains(cl))
                        {
                            // Already recorded, so it is not walked again. This also ends cycles.
                            break;
                        }
                        AllClassLibraries[indexOfOriginalClassLibrary].DependentClassLibraryList.Add(cl);
                        // Recursively find all the dependents for a class library.
                        UpdateDependentsList(indexOfOriginalClassLibrary, cl);
                        // One matching dependency is enough to mark cl as a dependent.
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///  Add all the indirect dependencies of class libraries to their dependencies lists.
        /// </summary>
        private void UpdateDependencies()
        {
            // Adds the assembly files of each transitive dependency library to cl.Dependencies.
            // Contains uses the AssemblyFile equality, so duplicates under that equality are
            // skipped.
            foreach (ClassLibrary cl in AllClassLibraries)
            {
                foreach (ClassLibrary supportCL in cl.DependencyClassLibraryList)
                {
                    foreach (AssemblyFile supportingDependency in supportCL.Dependencies)
                    {
                        if (!cl.Dependencies.Contains(supportingDependency))
                        {
                            cl.Dependencies.Add(supportingDependency);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
