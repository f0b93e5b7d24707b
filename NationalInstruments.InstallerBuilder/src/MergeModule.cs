using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Represents a merge module to be added to the redist program.
    /// </summary>
    public class MergeModule : SerializableObject
    {
        #region Members

        /// <summary>
        /// Null after the parameterless constructor and after construction from
        /// MergeModuleInformation.
        /// </summary>
        private String _path;

        private const bool DefaultLoadDependencies = true;
        
        private bool _loadDependecies = DefaultLoadDependencies;

        public string _signature;

        /// <summary>
        /// A separate flag, so a null signature returned by the native call is still treated as
        /// fetched and not requested again.
        /// </summary>
        private bool _isSignatureInitialized;

        internal string _missingDependencies;

        internal MergeModuleInformation _msmInfo;

        #endregion

        #region Property Names

        private const String PathProperty = "Path";
        private const String IncludeDependenciesProperty = "IncludeDependencies";

        #endregion

        #region Construction
        
        /// <summary>
        /// No path checks. Used where the path is filled in later, for example by loading.
        /// </summary>
        internal MergeModule()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MergeModule class.
        /// </summary>
        /// <param name="mergeModulePath">The full path of the merge module to be added in the redist program.</param>
        public MergeModule(string mergeModulePath)
        {
            Validator.ThrowIfNullArgument(mergeModulePath, "mergeModulePath");
            Validator.ThrowIfEmptyString(mergeModulePath, "mergeModulePath");
            Validator.ThrowIfFileNotFound(mergeModulePath, "mergeModulePath");

            // Set directly, so construction raises no PathProperty notification.
            _path = mergeModulePath;
        }

        /// <summary>
        /// Initializes a new instance of the MergeModule class.
        /// </summary>
        /// <param name="mergeModulePath">The full path of the merge module to be added in the redist program.</param>
        /// <param name="loadDependencies">Whether or not to merge the dependencies of the module.</param>
        public MergeModule(string mergeModulePath, bool loadDependencies)
            : this (mergeModulePath)
        {
            _loadDependecies = loadDependencies;
        }

        /// <summary>
        /// Initializes a new instance of the MergeModule class.
        /// </summary>
        /// <param name="msmInfo">Details of the merge module.</param>
        internal MergeModule(MergeModuleInformation msmInfo)
        {
            // The path stays null here. The signature is taken from msmInfo and marked as fetched,
            // so the native GetSignature call is never made. A null msmInfo throws on the
            // signature read.
            _loadDependecies = DefaultLoadDependencies;
            _msmInfo         = msmInfo;
            _isSignatureInitialized = true;
            _signature       = _msmInfo.Signature;
        }
        
        #endregion

        #region Properties

        internal MergeModuleInformation MsmInfo
        {
            get
            {
                if (_msmInfo == null)
                {
                    // Built on first access, from this module.
                    _msmInfo = MergeModuleInformation.GetMergeModuleInfoWithSignature(this);
                }

                return _msmInfo;
            }
        }

        /// <summary>
        /// Gets and sets the name of the merge module to be added to the redist program.
        /// </summary>
        public String Path
        {
            get
            {
                return _path;
            }
            set
            {
                SetSourcePath(value);
            }
        }

        /// <summary>
        /// Sets the source path of the module.
        /// </summary>
        /// <param name="value"></param>
        private void SetSourcePath(string value)
        {
            Validator.ThrowIfNullArgument(value, "value");
            Validator.ThrowIfEmptyString(value, "value");
            Validator.ThrowIfFileNotFound(value, "value");

            // The checks run even when the value is unchanged, so re-assigning the same path to a
            // deleted file still throws.
            if (_path != value)
            {
                _path = value;
                OnPropertyChanged(PathProperty);
            }
        }

        /// <summary>
        /// Gets and sets whether to merge module dependencies.
        /// </summary>
        public bool IncludeDependencies
        {
            get
            {
                return _loadDependecies;
            }
            set
            {
                if (_loadDependecies != value)
                {
                    _loadDependecies = value;
                    OnPropertyChanged(IncludeDependenciesProperty);
                }
            }
        }

        /// <summary>
        /// Gets the signature of the merge module.
        /// This signature is used to recognize merge modules similar to the one that is being added 
        /// to the redist (as NI Custom Merge Module or regular NI Merge Module or regular MergeModule.
        /// </summary>
        [XmlIgnore]
        public string Signature
        {
            get
            {
                if (!_isSignatureInitialized)
                {
                    // Fetched from the native layer once and cached, even if the result is null.
                    _signature = NativeCallsSequencer.Sequencer.GetSignature(this);
                    _isSignatureInitialized = true;
                }
                
                return _signature;
            }
        }

        #endregion

        #region Load-Write Methods

        /// <summary>
        /// Function to load the properties from the XmlNode into MergeModule object.
        /// </summary>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                SetPath(node);
                // A missing element yields true. The value goes through the setter, so a change
                // raises a notification.
                IncludeDependencies = ProjectFileReader.GetBoolean(node, IncludeDependenciesProperty, DefaultLoadDependencies);
            }
        }

        /// <summary>
        /// Sets the path property.
        /// </summary>
        private void SetPath(XmlNode node)
        {
            String path = ProjectFileReader.GetInnerText(node, PathProperty, "");

            // An existing file goes through the Path setter and its notification. A missing one is
            // stored as read, so it survives a save, and the problem is reported through
            // SerializationValidator.Message.
            if (File.Exists(path))
            {
                Path = path;
            }
            else
            {
                _path = path;
                SerializationValidator.Message = FileEntry.FileMissingMessage + path;
            }
        }

        #endregion

        #region Static dependencies

        /// <summary>
        /// Guards the assignment of _mergeModulesInfo and reads of its reference.
        /// </summary>
        private static object _lockObject = new object();

        /// <summary>
        /// All the MergeModules in the system. Stays null until the dependencies are initialized.
        /// </summary>
        private static IList<MergeModuleInformation> _mergeModulesInfo;

        /// <summary>
        /// Gets a collection of all merge modules that exist in the cache of msms on the system.
        /// MSI must be installed for this to produce valid information.
        /// </summary>
        internal static IList<MergeModuleInformation> CachedMergeModulesInformation
        {
            get
            {
                lock (_lockObject)
                {
                    // Null until InitializeDependencies has run. The lock covers only reading the
                    // reference, not use of the list.
                    return _mergeModulesInfo;
                }
            }
        }

        /// <summary>
        /// Function to initialize the merge module dependencies for the merge module and installed mergeModule products.
        /// </summary>
        /// <param name="isGenerateMsmMap">Whether to generate all the merge modules Msm in the machine or just the ones required for NI Applications</param>
        public static void InitializeDependencies(bool isGenerateMsmMap)
        {
            lock (_lockObject)
            {
                if (_mergeModulesInfo == null)
                {
                    // The field is set before the native call, so later calls never initialize
                    // again. That holds even if this call threw, and their isGenerateMsmMap
                    // argument is ignored.
                    _mergeModulesInfo = new List<MergeModuleInformation>();
                    NativeCallsSequencer.Sequencer.InitializeMergeModulesInfo(isGenerateMsmMap);
                }
            }
        }

        #endregion
    }
}
