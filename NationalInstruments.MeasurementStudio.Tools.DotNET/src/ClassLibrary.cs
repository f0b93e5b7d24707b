/*
 * Holds one class library's settings: its assembly identity, dependencies, namespaces, licensing
 * and project-type flags, and the selection state used by the class library dialog. Selection
 * tracking depends on Initialize setting a baseline that later Selected changes are compared
 * against to produce Dirty. The static helpers pull public key tokens and versions out of
 * strong-name strings and build lowercase "name, token" keys; for project references they fall
 * back through several sources in turn. The nested HttpHandler, Control and AspWebConfig types
 * read the assembly full name from the file at Path to build ASP.NET web configuration entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

using NationalInstruments.MeasurementStudio.Interfaces80;
using NationalInstruments.MeasurementStudio.Interfaces90;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Represents a .NET Framework class library's internal
    /// data structure, containing all of its information read from
    /// the XML class library file.
    /// </summary>
    internal class ClassLibrary : IMsDotNETClassLibrary2, IMsDotNETClassLibrary
    {
        private SupportedProjectType _supportedProjectTypes;
        private LicensedEdition _licensedEditions;
        private bool _isVisible;
        private bool _isSelectedByDefault;
        private bool _isLicensed;
        private string _title;
        private string _description;
        private AssemblyFile _assembly;
        private AspWebConfig _aspWebConfig;
        private List<IMsDotNETAssemblyFile> _dependencies;
        private List<string> _thirdPartyDependencies;
        private List<string> _namespaces;
        /// <summary>
        /// Not created by the constructor, so it stays null until a caller assigns a list, unlike
        /// the other list fields.
        /// </summary>
        private List<string> _projectTypesWithLibraryUnchecked;

        private bool _isSelected;
        /// <summary>
        /// Selection state recorded by Initialize; Dirty compares the current selection against
        /// this value.
        /// </summary>
        private bool _initialState;
        private bool _isDirty;
        private bool _isInactive;
        private string _path;
        private string _directory;

        private readonly List<string> _licensedTypes = new List<string>();

        /// <summary>
        /// Both relationship lists are created in the constructor and have no setters, so callers
        /// fill the existing instances.
        /// </summary>
        private List<IMsDotNETClassLibrary> _dependencyClassLibraryList;
        private List<IMsDotNETClassLibrary> _dependentClassLibraryList;
        private Version _targetFrameworkVersion;

        /// <summary>
        /// Matches "PublicKeyToken" followed by optional spaces, "=", optional spaces and exactly
        /// 16 hex digits, so "PublicKeyToken=null" does not match.
        /// </summary>
        private static readonly Regex PublicKeyTokenRegex = new Regex(@"PublicKeyToken\s*=\s*(?<value>([a-fA-F0-9]{16}))");
        private const string PublicKeyTokenPattern = @"PublicKeyToken\s*=\s*(?<value>([a-fA-F0-9]{16}))";
        /// <summary>
        /// Finds the first run of four dot-separated integers, such as 1.2.3.4.
        /// </summary>
        private static readonly Regex VersionMatcher = new Regex(@"[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+");
        private const string VersionPattern = @"[0-9]+\.[0-9]+\.[0-9]+\.[0-9]+";

        #region Constructors

        /// <summary>
        /// Strings start empty rather than null, and the assembly starts as an AssemblyFile built
        /// from empty values.
        /// </summary>
        public ClassLibrary()
        {
            _title = String.Empty;
            _description = String.Empty;
            _assembly = new AssemblyFile();
            _dependencies = new List<IMsDotNETAssemblyFile>();
            _thirdPartyDependencies = new List<string>();
            _namespaces = new List<string>();
            _path = String.Empty;
            _directory = String.Empty;

            _dependencyClassLibraryList = new List<IMsDotNETClassLibrary>();
            _dependentClassLibraryList = new List<IMsDotNETClassLibrary>();
        }

        #endregion

        #region Properties

        public AspWebConfig WebConfig
        {
            get
            {
                return _aspWebConfig;
            }
            set
            {
                _aspWebConfig = value;
            }
        }

        public AssemblyFile Assembly
        {
            get
            {
                return _assembly;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _assembly = value;
            }
        }

        /// <summary>
        /// Toolbox members are part of the interface but not supported here; both get and set throw
        /// NotSupportedException.
        /// </summary>
        public int ToolboxPriority
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public SupportedProjectType SupportedProjectTypes
        {
            get
            {
                return _supportedProjectTypes;
            }
            set
            {
                ParameterCheck.NoValidation(value, "value");
                _supportedProjectTypes = value;
            }
        }

        public LicensedEdition LicensedEditions
        {
            get
            {
                return _licensedEditions;
            }
            set
            {
                ParameterCheck.NoValidation(value, "value");
                _licensedEditions = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                ParameterCheck.ValidateBool(value, "value");
                _isVisible = value;
            }
        }

        public bool SelectedByDefault
        {
            get
            {
                return _isSelectedByDefault;
            }
            set
            {
                ParameterCheck.ValidateBool(value, "value");
                _isSelectedByDefault = value;
            }
        }

        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");
                _title = value;
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");
                _description = value;
            }
        }

        /// <summary>
        /// Derived from the AssemblyName property, which is assigned separately from Assembly, not
        /// from the AssemblyFile in _assembly.
        /// </summary>
        public string PublicKeyToken
        {
            get
            {
                return GetPublicKey(AssemblyName);
            }
        }

        /// <summary>
        /// The name is stored on the AssemblyFile in _assembly, so replacing Assembly also changes
        /// what Name returns.
        /// </summary>
        public string Name
        {
            get
            {
                return _assembly.Name;
            }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");
                _assembly.Name = value;
            }
        }

        public Version TargetFrameworkVersion
        {
            get
            {
                return _targetFrameworkVersion;
            }
            set
            {
                _targetFrameworkVersion = value;
            }
        }

        public bool Licensed
        {
            get
            {
                return _isLicensed;
            }
            set
            {
                ParameterCheck.ValidateBool(value, "value");
                _isLicensed = value;
            }
        }

        public List<IMsDotNETAssemblyFile> Dependencies
        {
            get
            {
                return _dependencies;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _dependencies = value;
            }
        }

        public List<string> ThirdPartyDependencies
        {
            get
            {
                return _thirdPartyDependencies;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _thirdPartyDependencies = value;
            }
        }

        public List<string> Namespaces
        {
            get
            {
                return _namespaces;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _namespaces = value;
            }
        }

        public List<string> ToolboxItems
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public List<string> ProjectTypesWithLibraryUnchecked
        {
            get
            {
                return _projectTypesWithLibraryUnchecked;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _projectTypesWithLibraryUnchecked = value;
            }
        }

        /// <summary>
        /// Read-only; it changes only through Selected and the Initialize overloads.
        /// </summary>
        public bool Dirty
        {
            get
            {
                return _isDirty;
            }
        }

        public bool Selected
        {
            get
            {
                return _isSelected;
            }
            // Dirty is true only while the selection differs from the initial state. For example,
            // after Initialize(true), setting false makes Dirty true, and setting true again
            // clears it.
            set
            {
                ParameterCheck.ValidateBool(value, "value");
                _isSelected = value;
                _isDirty = (_isSelected == _initialState) ? false : true;
            }
        }

        public bool Inactive
        {
            get
            {
                return _isInactive;
            }
            set
            {
                ParameterCheck.ValidateBool(value, "value");
                _isInactive = value;
            }
        }

        public string Path
        {
            get
            {
                return _path;
            }
            set
            {
                ParameterCheck.ValidateNotNull(value, "value");
                _path = value;
            }
        }

        public string Directory
        {
            get
            {
                return _directory;
            }
            set
            {
                ParameterCheck.ValidateNotEmpty(value, "value");
                _directory = value;
            }
        }

        public List<IMsDotNETClassLibrary> DependencyClassLibraryList
        {
            get
            {
                return _dependencyClassLibraryList;
            }
        }

        public List<IMsDotNETClassLibrary> DependentClassLibraryList
        {
            get
            {
                return _dependentClassLibraryList;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Copies each item of the derived-type list into a new list typed as the base type; the
        /// source list is left unchanged.
        /// </summary>
        private List<T1> GetArray<T1, T2>(List<T2> collection) where T2 : T1
        {
            ParameterCheck.ValidateNotNull(collection, "collection");

            List<T1> list = new List<T1>();
            foreach (T2 item in collection)
            {
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Clears the destination and refills it with each source item cast to the derived type; a
        /// cast fails if an item is not a T2.
        /// </summary>
        private void SetCollection<T1, T2>(List<T1> source, List<T2> destination) where T2 : T1
        {
            ParameterCheck.ValidateNotNull(source, "source");
            ParameterCheck.ValidateNotNull(destination, "destination");

            if (destination == null)
                destination = new List<T2>();

            destination.Clear();

            foreach (T1 item in source)
            {
                destination.Add((T2)item);
            }
        }

        /// <summary>
        /// Initializes this class library object for use in the class
        /// library dialog.
        /// </summary>
        public void Initialize()
        {
            // Baseline is unselected, so the computed Dirty value is false.
            _isSelected = false;
            _initialState = false;
            _isDirty = (_isSelected == _initialState) ? false : true;
        }

        /// <summary>
        /// Initializes this class library object for use in the class
        /// library dialog with the specified parameters.
        /// </summary>
        public void Initialize(bool isSelected)
        {
            // The given value becomes both the current and the initial selection, so the library
            // starts out not dirty.
            ParameterCheck.ValidateBool(isSelected, "isSelected");
            _isSelected = isSelected;
            _initialState = isSelected;
            _isDirty = false;
        }

        public override bool Equals(object obj)
        {
            ParameterCheck.ValidateNotNull(obj, "obj");

            ClassLibrary classLib = obj as ClassLibrary;
            return (classLib != null && Equals(classLib));
        }

        /// <summary>
        /// Equality is by reference only: two distinct objects with identical data compare as
        /// unequal, which matches the inherited GetHashCode.
        /// </summary>
        public bool Equals(ClassLibrary classLibrary)
        {
            ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");

            // reference the object itself
            if (object.ReferenceEquals(this, classLibrary))
                return true;
            return false;
        }


        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Checks the flags in the order Professional, Development, Application and returns the
        /// first one set. For example, Development|Professional yields Professional. If none of the
        /// three is set, Application is returned.
        /// </summary>
        public LicensedEdition LowestLicensedEdition
        {
            get
            {
                LicensedEdition licensedEdition = LicensedEdition.Application;

                if ((LicensedEditions & LicensedEdition.Professional) == LicensedEdition.Professional)
                {
                    licensedEdition = LicensedEdition.Professional;
                }
                else if ((LicensedEditions & LicensedEdition.Development) == LicensedEdition.Development)
                {
                    licensedEdition = LicensedEdition.Development;
                }
                else if ((LicensedEditions & LicensedEdition.Application) == LicensedEdition.Application)
                {
                    licensedEdition = LicensedEdition.Application;
                }

                return licensedEdition;
            }
        }

        public AssemblyName AssemblyName { get; internal set; }
        
        public List<string> LicensedTypes 
        {
            get
            {
                return _licensedTypes;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// True only when every bit of projectType is set. With supported types A|B, asking for A
        /// gives true and asking for A|C gives false; a zero argument always gives true.
        /// </summary>
        public bool SupportsProjectType(SupportedProjectType projectType)
        {
            return (_supportedProjectTypes & projectType) == projectType;
        }

        /// <summary>
        /// Same all-bits test applied to the licensed edition flags.
        /// </summary>
        public bool IsLicensedEdition(LicensedEdition edition)
        {
            return (_licensedEditions & edition) == edition;
        }
        #endregion

        #region Internal Methods

        internal static string GetPublicKey(AssemblyName assemblyName)
        {
            return GetPublicKey(assemblyName.FullName);
        }

        /// <summary>
        /// Group 1 is the unnamed group holding the 16 hex digits. When the match fails, that
        /// group's value is empty, so an empty string comes back. The token keeps its original case
        /// here; the dictionary keys lowercase it.
        /// </summary>
        internal static string GetPublicKey(string strongName)
        {
            Match m = PublicKeyTokenRegex.Match(strongName);
            if (m != null && m.Groups != null && m.Groups.Count >= 2)
            {
                return m.Groups[1].Value;
            }
            return String.Empty;
        }

        /// <summary>
        /// Reads the assembly identity from the file's metadata; a missing file gives an empty
        /// string instead of an exception.
        /// </summary>
        private static string GetPublicKeyFromFile(string filePath)
        {
            if(File.Exists(filePath))
            {
                return GetPublicKey(AssemblyName.GetAssemblyName(filePath).FullName); 
            }

            return String.Empty;
        }

        /// <summary>
        /// Builds the lookup key for a project reference, also returning the fullest name found
        /// through referenceName. References that Package.IsNIReference rejects get an empty key.
        /// Otherwise the token is sought in this order: the reference's Identity, the DLL at
        /// reference.Path, the name recorded in the project file, then the DLL at the path that
        /// lookup returns. Each later step runs only while the token is still blank.
        /// </summary>
        internal static string GetDictionaryKey(VSLangProj.Reference reference, out string referenceName)
        {
            referenceName = String.Empty;

            if (reference != null)
            {
                string assemblyName = reference.Name;
                string publicKeyToken = String.Empty;
                referenceName = reference.Name;

                // referenceName is already set to the short name when a rejected reference returns
                // here.
                if (!Package.IsNIReference(reference.Name))
                {
                    return String.Empty;
                }
                
                // Failures reading Identity or the file are swallowed, so the next fallback gets
                // its turn.
                try
                {
                    //try to get the info from the reference itself
                    publicKeyToken = GetPublicKey(reference.Identity);
                    referenceName = reference.Identity;
                }
                catch{}

                if (String.IsNullOrWhiteSpace(publicKeyToken))
                {
                    //try to get the full name from the dll itself
                    try
                    {
                        publicKeyToken = GetPublicKeyFromFile(reference.Path);
                    }
                    catch { }
                }

                string temp = String.Empty;
                if (String.IsNullOrWhiteSpace(publicKeyToken))
                {
                    //try to get the full name from the project
                    referenceName = ProjectUpdater.GetReferenceNameFromProject(reference.ContainingProject.FileName, reference.Name, out temp);
                    publicKeyToken = GetPublicKey(referenceName);
                }

                if(String.IsNullOrWhiteSpace(publicKeyToken))
                {
                    //just get it from the reference, it is as accurate as we can get
                    publicKeyToken = GetPublicKeyFromFile(temp);
                    // referenceName is only replaced when the file at temp exists; otherwise it
                    // keeps the project-file name.
                    if (File.Exists(temp))
                    {
                        referenceName = AssemblyName.GetAssemblyName(temp).FullName;
                    }
                }
                // The key always uses the short reference name captured at the start, not the
                // Identity or full name, so the same assembly gives the same key whichever source
                // supplied the token.
                return GetDictionaryKey(assemblyName, publicKeyToken);
            }

            return String.Empty;
        }

        internal static string GetVersion(string strongName)
        {
            if (VersionMatcher.IsMatch(strongName))
            {
                Match m = VersionMatcher.Match(strongName);
                if (m != null)
                {
                    return m.Value;
                }
            }

            return String.Empty;
        }

        internal static string GetDictionaryKey(AssemblyName assemblyName)
        {
            return GetDictionaryKey(assemblyName.Name, GetPublicKey(assemblyName.FullName));
        }

        /// <summary>
        /// Lowercases both parts so keys compare without regard to case. For example, "Foo.Bar" and
        /// "0123456789ABCDEF" give "foo.bar, 0123456789abcdef". A null part formats as empty text.
        /// </summary>
        internal static string GetDictionaryKey(string assemblyName, string publicKeyToken)
        {
            return string.Format("{0}, {1}", assemblyName?.ToLower(), publicKeyToken?.ToLower());
        }

        /// <summary>
        /// Returns the first library whose Name and Path both match the reference, ignoring case. A
        /// null list or reference, or no match, gives null.
        /// </summary>
        internal static ClassLibrary GetClassLibrary(List<ClassLibrary> list, ReferenceInfo reference)
        {
            if (list != null && reference != null)
            {
                return list.FirstOrDefault(x => x.Name.Equals(reference.Name, StringComparison.InvariantCultureIgnoreCase) &&
                                                x.Path.Equals(reference.Path, StringComparison.InvariantCultureIgnoreCase));
            }
            return null;
        }
        #endregion

        public override string ToString()
        {
            // Uses AssemblyName?.Version so that an unset AssemblyName prints an empty version
            // instead of throwing.
            return String.Format("Selected = {0}, Version = {1}, Visible = {2}, Name = {3}, Path = {4}", Selected, AssemblyName?.Version,Visible, Name, Path);
        }

        /// <summary>
        /// Describes one HTTP handler entry for web configuration, built from the component
        /// description and the library's assembly file.
        /// </summary>
        public class HttpHandler
        {
            private const string TypeFormat = "{0}.{1}, {2}";

            private string _verb = String.Empty;
            private string _path = String.Empty;
            private string _typeName = String.Empty;
            private string _type = String.Empty;

            /// <summary>
            /// The library file must exist, because its metadata is read to get the assembly full
            /// name.
            /// </summary>
            public HttpHandler(DotNETComponent.AspHttpHandler httpHandler, ClassLibrary classLibrary)
            {
                ParameterCheck.ValidateNotNull(httpHandler, "httpHandler");
                ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");
                ParameterCheck.ValidateNotEmpty(classLibrary.Path, "classLibrary.Path");
                ParameterCheck.ValidateFileExists(classLibrary.Path, "classLibrary.Path");
                _verb = httpHandler.Verb;
                _path = httpHandler.Path;
                _typeName = httpHandler.TypeName;
                
                AssemblyName assemblyName = AssemblyName.GetAssemblyName(classLibrary.Path);
                if(assemblyName != null)
                {
                    // Produces "{library name}.{type name}, {assembly full name}". For example,
                    // library Foo with type Handler gives "Foo.Handler, Foo, Version=…".
                    _type = String.Format(TypeFormat, classLibrary.Name, httpHandler.TypeName, assemblyName.FullName);
                }
            }

            public string Verb
            {
                get
                {
                    return _verb;
                }
            }

            public string Path
            {
                get
                {
                    return _path;
                }
            }

            public string TypeName
            {
                get
                {
                    return _typeName;
                }
            }

            public string Type
            {
                get
                {
                    return _type;
                }
            }
        }

        /// <summary>
        /// Describes one control registration entry: tag prefix, namespace and assembly.
        /// </summary>
        public class Control
        {
            private string _tagPrefix = String.Empty;
            private string _namespace = String.Empty;
            private string _assembly = String.Empty;

            public Control(DotNETComponent.AspControl control, ClassLibrary classLibrary)
            {
                ParameterCheck.ValidateNotNull(control, "control");
                ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");
                ParameterCheck.ValidateNotEmpty(classLibrary.Path, "classLibrary.Path");
                ParameterCheck.ValidateFileExists(classLibrary.Path, "classLibrary.Path");
                
                _tagPrefix = control.TagPrefix;
                // The namespace is taken from the library's Name rather than from the control
                // description.
                _namespace = classLibrary.Name; 

                AssemblyName assemblyName = AssemblyName.GetAssemblyName(classLibrary.Path);
                if (assemblyName != null)
                {
                    // _assembly stays empty unless the file's assembly name is read.
                    _assembly = assemblyName.FullName;
                }
            }

            public string TagPrefix
            {
                get
                {
                    return _tagPrefix;
                }
            }

            public string Namespace
            {
                get
                {
                    return _namespace;
                }
            }

            public string Assembly
            {
                get
                {
                    return _assembly;
                }
            }
        }

        /// <summary>
        /// Pairs an optional HTTP handler with an optional control for one library.
        /// </summary>
        public class AspWebConfig
        {
            private ClassLibrary.HttpHandler _httpHandler;
            private ClassLibrary.Control _control;

            public AspWebConfig(DotNETComponent.AspHttpHandler httpHandler, DotNETComponent.AspControl control, ClassLibrary classLibrary)
            {
                ParameterCheck.ValidateNotNull(classLibrary, "classLibrary");
                
                // Each part is built only when its argument is non-null; HasHttpHandler and
                // HasControl report which parts exist, so check them before reading HttpHandler or
                // Control.
                if (httpHandler != null)
                {
                    _httpHandler = new ClassLibrary.HttpHandler(httpHandler, classLibrary);
                }
                if (control != null)
                {
                    _control = new ClassLibrary.Control(control, classLibrary);
                }
            }

            public bool HasHttpHandler
            {
                get
                {
                    return (_httpHandler != null);
                }
            }

            public ClassLibrary.HttpHandler HttpHandler
            {
                get
                {
                    return _httpHandler;
                }
            }

            public bool HasControl
            {
                get
                {
                    return (_control != null);
                }
            }

            public ClassLibrary.Control Control
            {
                get
                {
                    return _control;
                }
            }
        }
    }
}
