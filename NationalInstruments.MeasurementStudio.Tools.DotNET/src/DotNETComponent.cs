using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.Specialized;
using NationalInstruments.MeasurementStudio.Text;

namespace NationalInstruments.MeasurementStudio.Tools.DotNET
{
    /// <summary>
    /// Describes a dotNET component that is installed during
    /// a Measurement Studio installation.
    /// </summary>
    [Serializable]
    public class DotNETComponent
    {
        #region Constants

        // Error message reported by DotNETComponent
        private const string ObsoleteMessage = "This item should not be used";

        // Attribute members
        private bool _isVisible;
        private bool _isSelectedByDefault;
        private bool _isLicensed;
        private string _name;
        private string _name2013;
        private string _name2012;
        private string _name2010;
        private string _title;
        private string _description;

        // ASPX settings
        private AspHttpHandler _httpHandler;
        private AspControl _control;

        // AssemblyFile
        private AssemblyFile _assembly;

        // Element members
        private DotNETAssemblyList _dependencies;
        private StringCollection _thirdPartyDependencies;
        private StringCollection _namespaces;
        private StringCollection _supportedProjectTypes;
        private StringCollection _licensedEditions;
        private StringCollection _projectTypesWithLibraryUnchecked;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DotNETComponent" /> class.
        /// </summary>
        /// <exclude />
        public DotNETComponent()
        {
            // Every collection and the assembly start out non-null, so callers can add to them
            // without checks; _httpHandler and _control stay null unless set.
            _isVisible = false;
            _isSelectedByDefault = false;
            _name = string.Empty;
            _name = string.Empty;
            _name2013 = string.Empty;
            _name2012 = string.Empty;
            _name2010 = string.Empty;
            _title = string.Empty;
            _description = string.Empty;
            _assembly = new AssemblyFile();
            _isLicensed = false;
            _dependencies = new DotNETAssemblyList();
            _thirdPartyDependencies = new StringCollection();
            _namespaces = new StringCollection();
            _supportedProjectTypes = new StringCollection();
            _licensedEditions = new StringCollection();
            _projectTypesWithLibraryUnchecked = new StringCollection();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this dotNET component is
        /// displayed in the List of available .NET controls or classes.
        /// </summary>
        public bool Visible
        {
            get { return _isVisible; }
            set { _isVisible = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this component is preselected in
        /// the List of available .NET controls or classes.
        /// </summary>
        public bool SelectedByDefault
        {
            get { return _isSelectedByDefault; }
            set { _isSelectedByDefault = value; }
        }

        /// <summary>
        /// Gets or sets the component name.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        /// <summary>
        /// Gets or sets the component description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        public string Name
        {
            // When _name is blank, the getter falls back to the first non-blank of Name2010,
            // Name2012 and Name2013, in that order, and caches it in _name, so later reads keep
            // returning it even if the version-specific names change.
            get
            {
                string name = string.Empty;

                if (!string.IsNullOrWhiteSpace(_name))
                {
                    name = _name;
                }
                else if (!string.IsNullOrWhiteSpace(_name2010))
                {
                    name = _name = _name2010;
                }
                else if (!string.IsNullOrWhiteSpace(_name2012))
                {
                    name = _name = _name2012;
                }
                else if (!string.IsNullOrWhiteSpace(_name2013))
                {
                    name = _name = _name2013;
                }

                return name;
            }

            // Setting a blank or whitespace name still stores it but leaves the assembly name
            // unchanged.
            set
            {
                // When setting, update the assembly file's name as well.
                _name = value;
                if (!string.IsNullOrWhiteSpace(_name))
                {
                    _assembly.Name = _name;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the component for use in VS 2013.
        /// </summary>
        public string Name2013
        {
            get { return _name2013; }
            // Each versioned name setter overwrites _assembly.Name, so whichever non-blank name is
            // set last decides the assembly name, whatever the Visual Studio version.
            set
            {
                _name2013 = value;
                if (!string.IsNullOrWhiteSpace(_name2013))
                {
                    _assembly.Name = _name2013;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the component for use in VS 2012.
        /// </summary>
        public string Name2012
        {
            get { return _name2012; }
            set
            {
                _name2012 = value;
                if (!string.IsNullOrWhiteSpace(_name2012))
                {
                    _assembly.Name = _name2012;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the component for use in VS 2010.
        /// </summary>
        public string Name2010
        {
            get { return _name2010; }
            set
            {
                _name2010 = value;
                if (!string.IsNullOrWhiteSpace(_name2010))
                {
                    _assembly.Name = _name2010;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the Http Handler associated with the component.
        /// </summary>
        public AspHttpHandler HttpHandler
        {
            get { return _httpHandler; }
            set { _httpHandler = value; }
        }

        /// <summary>
        /// Gets/Sets the ASP.NET controls associated with the component.
        /// </summary>
        public AspControl Control
        {
            get { return _control; }
            set { _control = value; }
        }

        /// <summary>
        /// Gets the <see cref="AssemblyFile"/> associated with this component.
        /// </summary>
        [XmlIgnore]
        public AssemblyFile Assembly
        {
            get { return _assembly; }
            set { _assembly = value; }
        }

        /// <summary>
        /// Gets the version information of the component.
        /// </summary>
        [XmlIgnore]
        [Obsolete(ObsoleteMessage, true)]
        public string Version
        {
            get { return _assembly.Version; }
            set { _assembly.Version = value; }
        }

        /// <summary>
        /// Gets the culture information of the component.
        /// </summary>
        [XmlIgnore]
        [Obsolete(ObsoleteMessage, true)]
        public string Culture
        {
            get { return _assembly.Culture; }
            set { _assembly.Culture = value; }
        }

        /// <summary>
        /// Gets the public key of the component.
        /// </summary>
        [XmlIgnore]
        [Obsolete(ObsoleteMessage, true)]
        public string PublicKeyToken
        {
            get { return _assembly.PublicKeyToken; }
            set { _assembly.PublicKeyToken = value; }
        }

        /// <summary>
        /// Gets the full name of the component.
        /// </summary>
        [XmlIgnore]
        [Obsolete(ObsoleteMessage, true)]
        public string FullName
        {
            get { return _assembly.FullName; }
        }

        /// <summary>
        /// Gets or sets a value whether this component is a licensed component.
        /// </summary>
        public bool Licensed
        {
            get { return _isLicensed; }
            set { _isLicensed = value; }
        }

        /// <summary>
        /// Gets the dependency list associated with this component.
        /// </summary>
        public DotNETAssemblyList Dependencies
        {
            get { return _dependencies; }
            set { _dependencies = value; }
        }

        /// <summary>
        /// Gets/Sets dependencies on components other than
        /// Microsoft or National Instruments.
        /// </summary>
        public StringCollection ThirdPartyDependencies
        {
            get { return _thirdPartyDependencies; }
            set { _thirdPartyDependencies = value; }
        }

        /// <summary>
        /// Gets/Sets the namespaces needed to use this component.
        /// </summary>
        public StringCollection Namespaces
        {
            get { return _namespaces; }
            set { _namespaces = value; }
        }

        /// <summary>
        /// Gets/Sets the project types that are not added to the NationalInstruments.MeasurementStudio.dll project library.
        /// </summary>
        public StringCollection ProjectTypesWithLibraryUnchecked
        {
            get { return _projectTypesWithLibraryUnchecked; }
            set { _projectTypesWithLibraryUnchecked = value; }
        }

        /// <summary>
        /// Gets/Sets the project types that supports this component.
        /// </summary>
        public StringCollection SupportedProjectTypes
        {
            get { return _supportedProjectTypes; }
            set { _supportedProjectTypes = value; }
        }

        /// <summary>
        /// Gets/Sets the editions that license this component.
        /// </summary>
        public StringCollection LicensedEditions
        {
            get { return _licensedEditions; }
            set { _licensedEditions = value; }
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// Describes an Http Handler for ASP.NET.
        /// </summary>
        [Serializable]
        public class AspHttpHandler
        {
            #region Fields

            // Attribute members
            private string _verb = string.Empty;
            private string _path = string.Empty;
            private string _typeName = string.Empty;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="AspHttpHandler"/> class.
            /// </summary>
            /// <exclude/>
            public AspHttpHandler()
            {
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets/Sets the verb used to invoke the HTTP handler. This attribute
            /// accepts a comma-separated string of HTTP verbs to filter the request types that 
            /// are handled by the HTTP handler. For example (no spaces): "GET,POST".
            /// 
            /// You can also specify an asterisk (*) to indicate that all HTTP verbs chain a 
            /// processing request. The asterisk value provides for extensibility to support 
            /// custom HTTP verbs and is case-sensitive.
            /// </summary>
            public string Verb
            {
                get { return _verb; }
                set { _verb = value; }
            }

            /// <summary>
            /// Gets/Sets the path used to invoke the target of the ASP.NET chain.
            /// This is usually a filename or filename with a fixed filter (such as *.myExtension).
            /// </summary>
            public string Path
            {
                get { return _path; }
                set { _path = value; }
            }

            /// <summary>
            /// Gets/Sets the full class name and assembly name of the module that 
            /// implements IHttpHandler. For example:
            /// "System.Web.SessionState.SessionStateHandler, 
            ///  System.Web.SessionState.SessionState, Version=1.0.3300.0, 
            ///  Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"
            /// </summary>
            public string TypeName
            {
                get { return _typeName; }
                set { _typeName = value; }
            }

            #endregion
        }

        /// <summary>
        /// Describes an ASP.NET control.
        /// </summary>
        [Serializable]
        public class AspControl
        {
            #region Fields

            // Attribute members
            private string _tagPrefix = string.Empty;

            #endregion

            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="AspControl"/> class.
            /// </summary>
            /// <exclude/>
            public AspControl()
            {
            }

            #endregion

            #region Properties

            /// <summary>
            /// Gets/Sets the prefix used to bind to the namespace that contains the controls.
            /// For example, "ni" would map to:
            /// 
            /// Imports NationalInstruments.UI.WebControls
            /// </summary>
            public string TagPrefix
            {
                get { return _tagPrefix; }
                set { _tagPrefix = value; }
            }

            #endregion
        }

        #endregion
    }
}
