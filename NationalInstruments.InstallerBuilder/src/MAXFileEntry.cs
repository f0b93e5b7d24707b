using NationalInstruments.InstallerBuilder.Internal;
using System.Xml;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Information about a MAX file to import during installation.
    /// </summary>
    public class MAXFileEntry : FileEntry
    {
        #region Constructors

        /// <summary>
        /// Initializes an Instance of the <see cref="MAXFileEntry"/> class for Serialization.
        /// </summary>
        internal MAXFileEntry()
        {
        }

        /// <summary>
        /// Initializes an Instance of the <see cref="MAXFileEntry"/> class.
        /// </summary>
        public MAXFileEntry(string sourcePath, MAXFileExecutionMode uiVisibilityMode = MAXFileExecutionMode.Interactive, MAXFileImportMode importMode = MAXFileImportMode.Merge)
            : base(sourcePath)
        {
            // Modes are validated after the base constructor has handled the source path, so an
            // invalid mode throws only once that part has run.
            SetMaxFileModes(uiVisibilityMode, importMode);
        }

        /// <summary>
        /// Initializes an Instance of the <see cref="MAXFileEntry"/> class.
        /// </summary>      
        public MAXFileEntry(string sourcePath, InstallationPath targetPath, System.Version version, System.Collections.Generic.IList<FileShortcutAttribute> shortcutAttributes, MAXFileExecutionMode uiVisibilityMode = MAXFileExecutionMode.Interactive, MAXFileImportMode importMode = MAXFileImportMode.Merge, FileAttributeType fileAttributeType = FileAttributeType.Normal, string featureName = "", string condition = "")
            : base(sourcePath, targetPath, version, shortcutAttributes, fileAttributeType, featureName, condition)
        {
            SetMaxFileModes(uiVisibilityMode, importMode);
        }

        /// <summary>
        /// This is shared by both public constructors. Fields are set directly, so construction
        /// raises no change notification.
        /// </summary>
        private void SetMaxFileModes(MAXFileExecutionMode uiVisibilityMode, MAXFileImportMode importMode)
        {
            Validator.ThrowIfInvalidEnum(uiVisibilityMode, typeof(MAXFileExecutionMode), "uiVisibilityMode");
            Validator.ThrowIfInvalidEnum(importMode, typeof(MAXFileImportMode), "importMode");
            _executionMode = uiVisibilityMode;
            _importMode = importMode;
        }
        #endregion
        
        #region Public Properties
        /// <summary>
        /// Indicates whether this file will be imported on the target machine. <seealso cref="MAXFileExecutionMode"/>
        /// </summary>
        public bool IsImportEnabled
        {
            get
            {
                return _isImportEnabled;
            }
            set
            {
                if (_isImportEnabled != value)
                {
                    _isImportEnabled = value;
                    OnPropertyChanged(IsImportEnabledProperty);
                }
            }
        }

        /// <summary>
        /// Indicates whether MAX launches during installation and whether you see the prompts the installer displays. <seealso cref="MAXFileExecutionMode"/>
        /// </summary>
        public MAXFileExecutionMode ExecutionMode
        {
            get
            {
                return _executionMode;
            }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(MAXFileExecutionMode), "value");
                if (_executionMode != value)
                {
                    _executionMode = value;
                    OnPropertyChanged(ExecutionModeProperty);
                }
            }
        }

        /// <summary>
        /// Indicates how to import the configuration information during installation on the target machine. <seealso cref="AdvancedSettings.MAXFileEntries"/>
        /// </summary>
        public MAXFileImportMode ImportMode
        {
            get
            {
                return _importMode;
            }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(MAXFileImportMode), "value");
                if (_importMode != value)
                {
                    _importMode = value;
                    OnPropertyChanged(ImportModeProperty);
                }
            }
        } 
        #endregion

        #region Private Members
        private MAXFileExecutionMode _executionMode = MAXFileExecutionMode.Interactive;
        private MAXFileImportMode _importMode = MAXFileImportMode.Merge;
        private const string ExecutionModeProperty = "ExecutionMode";
        private const string ImportModeProperty = "ImportMode";
        /// <summary>
        /// This defaults to false and no constructor sets it, so import stays off until
        /// IsImportEnabled is set or loaded from XML.
        /// </summary>
        private bool _isImportEnabled;
        private const string IsImportEnabledProperty = "IsImportEnabled";
        private static readonly MAXFileEntry _empty = new MAXFileEntry();
        #endregion

        #region XML Serialization
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                // Its here in child class as this information specific to child class needs to be set to local and not base,  
                // as for other childs of base class, this is not defined and throw error.
                base.OnLoadObjectFromXml(node);
                // The MAX values go through the setters, so an invalid enum value throws and
                // change notifications are raised. Missing nodes fall back to Interactive, Merge
                // and false.
                ExecutionMode = (MAXFileExecutionMode)ProjectFileReader.GetEnumValue(node, ExecutionModeProperty, typeof(MAXFileExecutionMode), MAXFileExecutionMode.Interactive);
                ImportMode = (MAXFileImportMode)ProjectFileReader.GetEnumValue(node, ImportModeProperty, typeof(MAXFileImportMode), MAXFileImportMode.Merge);
                IsImportEnabled = ProjectFileReader.GetBoolean(node, IsImportEnabledProperty, false);
            }
            else
            {
                // Unlike the settings classes, a null node is an error here rather than a no-op.
                throw new System.FormatException("MAX information not found or invalid.");
            }
        }

        internal override void WriteContentsToXml(XmlWriter writer, System.Collections.Generic.Dictionary<object, WriteXmlForUnknownTypeCallBack> customSerializationObjects)
        {
            // An entry with no source path is not written at all, so it does not survive a save
            // and reload.
            if (writer != null && !string.IsNullOrWhiteSpace(SourceFullPath))
            {
                ProjectFileWriter.WriteObjectPropertiesToXML(writer, GetType(), this, customSerializationObjects);
            }
        }

        internal override void LoadFileSourcePath(XmlNode node)
        {
            string sourceFullPath = ProjectFileReader.GetInnerText(node, XmlNodeNameSourceFullPath);
            // A blank source path leaves the name, location and path unchanged. A non-blank one
            // must exist, or loading throws.
            if (!string.IsNullOrWhiteSpace(sourceFullPath))
            {
                Validator.ThrowIfFileNotFound(sourceFullPath, XmlNodeNameSourceFullPath);
                MdfHelper.ExtractLocationAndFileName(sourceFullPath, out _fileName, out _location, XmlNodeNameSourceFullPath);
                _path = sourceFullPath;
            }
        }
        #endregion
    }
}
