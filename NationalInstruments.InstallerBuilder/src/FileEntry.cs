using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    // The implementation of the FileEntry class.
    // The child class of FileEntry class overrides several methods to accomplish MDF specific functionality.
    /// <summary>
    /// Represents the file to be added to the construct program.
    /// </summary>
    public class FileEntry : InstallerComponent
    {
        #region Member Variables

        /// <summary>
        /// Gets and sets the full path for the file.
        /// </summary>
        internal string _path = "";
        
        /// <summary>
        /// Get the name of the file.
        /// </summary>
        internal string _fileName = "";

        /// <summary>
        /// Get the location of the file.
        /// </summary>
        internal string _location = "";

        /// <summary>
        /// Set the fileVersion of the file.
        /// This version information does not gets modified till the next serialization.
        /// </summary>
        internal Version _fileVersion = MdfHelper.EmptyVersion;

        /// <summary>
        /// Set the target folder for the file.
        /// </summary>
        internal InstallationPath _targetPath = DefaultTargetPath;

        /// <summary>
        /// This represents the installer feature to which the file belongs to.
        /// </summary>
        internal string _featureName = "";

        /// <summary>
        /// This represents the condition when this file should be installed.
        /// </summary>
        internal string _condition = "";

        /// <summary>
        /// Indicates whether the file is active X or not.
        /// </summary>
        internal FileAttributeType _fileAttributeType;

        /// <summary>
        /// Gets and sets the file type: Local to Machine OR Net IO
        /// </summary>
        internal ComponentInstallationType _componentType;
        
        /// <summary>
        /// Null until the Checksum getter first computes it from the source file. The internal
        /// setter rejects null and empty values. It is reset to null when the source path changes.
        /// </summary>
        private string _checksum;
        
        /// <summary>
        /// Read from SourceFullPath on first access to FileVersionInfo and kept until the source
        /// path changes.
        /// </summary>
        private FileVersionInfo _fileVersionInfo;

        private bool _registerAsActiveXServer;

        private bool _installToGAC;

        /// <summary>
        /// Created on first read of ExecutionAttributes, so it is null only until something asks
        /// for it.
        /// </summary>
        private IList<ProgramExecutionAttributes> _executionAttributes;

        /// <summary>
        /// Created on first read of Shortcuts, which also hooks the null-item check. Always go
        /// through the property so that check is in place.
        /// </summary>
        private ObservableCollection<FileShortcutAttribute> _shortcuts;

        #endregion

        #region Property Name Constants

        /// <summary>
        /// Names passed to OnPropertyChanged when the matching property changes value.
        /// </summary>
        private const string ShortcutProperty = "FileShortcutAttribute";
        private const string FileEntryProperty = "FileEntry";
        internal const string SourceFullPathProperty = "SourceFullPath";
        private const string ComponentIdProperty = "ComponentId";
        private const string TargetPathProperty = "TargetPath";
        private const string FileVersionProperty = "FileVersion";
        private const string FeatureNameProperty = "FeatureName";
        private const string ConditionProperty = "Condition";
        private const string FileAttributeTypeProperty = "FileAttributeType";
        private const string InstallationTypeProperty = "InstallationType";
        private const string ChecksumProperty = "Checksum";
        internal const string RegisterAsActiveXServerProperty = "RegisterAsActiveXServer";
        internal const string InstallToGACProperty = "InstallToGAC";

        #endregion

        #region Xml Node Name Constants

        /// <summary>
        /// Element names looked up when a project file is loaded. If one no longer matches what was
        /// written, that property silently falls back to its default on load.
        /// </summary>
        private const string XmlNodeNameFileName = "FileName";
        private const string XmlNodeNameShortcuts = "FileShortcutAttributes";
        private const string XmlNodeNameShortcut = "FileShortcutAttribute";
        private const string XmlNodeNameExecutionAttributesList = "ProgramExecutionAttributesList";
        private const string XmlNodeNameExecutionAttributes = "ProgramExecutionAttributes";
        private const string XmlNodeNameFileEntry = "FileEntry";
        internal const string XmlNodeNameSourceFullPath = "SourceFullPath";
        private const string XmlNodeNameComponentId = "ComponentId";
        private const string XmlNodeNameTargetPath = "TargetPath";
        private const string XmlNodeNameFileVersion = "FileVersion";
        private const string XmlNodeNameFeatureName = "FeatureName";
        private const string XmlNodeNameCondition = "Condition";
        private const string XmlNodeNameFileAttributeType = "FileAttributeType";
        private const string XmlNodeNameInstallationType = "InstallationType";
        private const string XmlNodeNameRegisterAsActiveXServer = "RegisterAsActiveXServer";
        private const string XmlNodeNameInstallToGAC = "InstallToGAC";

        #endregion

        #region Error Message

        /// <summary>
        /// Prefixed to the missing path in SerializationValidator.Message. MergeModule uses it too.
        /// </summary>
        internal const string FileMissingMessage = "File missing: ";

        #endregion

        #region Default Target Path

        /// <summary>
        /// A relative path with an empty subpath. It is the field default and also the fallback
        /// when a project file has no TargetPath. All entries share this one instance.
        /// </summary>
        internal static readonly InstallationPath DefaultTargetPath = InstallationPath.CreateRelativePathToInstallationDirectory("");

        #endregion

        #region Construction

        /// <summary>
        /// Skips every source-path check. Path, name and location stay empty until SetSourcePath or
        /// loading fills them.
        /// </summary>
        internal FileEntry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FileEntry class.
        /// </summary>
        /// <param name="sourcePath">The full path of the file that needs to be added in the installer.</param>
        public FileEntry(String sourcePath)
        {
            // Throws if the path is null, empty or names a file that does not exist.
            SetSourcePath(sourcePath);
        }

        /// <summary>
        /// Initializes a new instance of the FileEntry class.
        /// </summary>
        /// <param name="sourcePath">The full path of the file that needs to be added in the installer.</param>
        /// <param name="targetPath">The intended target-path where the file is to be placed on the destination machine.</param>
        /// <param name="version">The version of the file.</param>
        /// <param name="shortcutAttributes">Shortcuts to be created for this file.</param>
        /// <param name="fileAttributeType">The attribute type of the file.</param>
        /// <param name="featureName">The installer-feature to which files or shortcuts will be attached.</param>
        /// <param name="condition">The condition when this file needs to be installed.</param>
        public FileEntry(
            String sourcePath,
            InstallationPath targetPath,
            Version version,
            IList<FileShortcutAttribute> shortcutAttributes,
            FileAttributeType fileAttributeType = FileAttributeType.Normal,
            String featureName = "",
            String condition = "")
            : this(sourcePath)
        {
            // The chained constructor has already checked sourcePath, so a missing file is
            // reported before any of these arguments.
            Validator.ThrowIfNullArgument(targetPath, "targetPath");
            Validator.ThrowIfNullArgument(version, "version");
            Validator.ThrowIfInvalidEnum(fileAttributeType, typeof(FileAttributeType), "fileAttributeType");
            Validator.ThrowIfNullArgument(shortcutAttributes, "shortcutAttributes");
            Validator.ThrowIfNullArgument(featureName, "featureName");
            Validator.ThrowIfNullArgument(condition, "condition");

            // Fields are assigned directly, so construction raises no property-changed
            // notifications.
            _featureName = featureName;
            _targetPath = targetPath;
            _condition = condition;
            _fileAttributeType = fileAttributeType;
            _fileVersion = version;

            // Each add goes through the Shortcuts getter and its handler, so a null element in
            // shortcutAttributes throws here.
            foreach (FileShortcutAttribute attr in shortcutAttributes)
            {
                Shortcuts.Add(attr);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the component id for the file.
        /// </summary>
        public Guid ComponentId
        {
            get
            {
                // Only forwards to the base ComponentGuid and raises no notification of its own.
                return ComponentGuid;
            }
            set
            {
                ComponentGuid = value;
            }
        }

        /// <summary>
        /// Gets the absolute path of the source file.
        /// </summary>
        public String SourceFullPath 
        {
            get
            {
                return _path;
            }
            internal set
            {
                // Applies the same checks as the constructor, so the new file must exist.
                SetSourcePath(value);
            }
        }

        /// <summary>
        /// Gets the directory of the file.
        /// </summary>
        [XmlIgnore]
        public String SourceDirectory
        {
            get 
            { 
                return _location; 
            }
        }

        /// <summary>
        /// Gets the name of the file.
        /// </summary>
        public String FileName
        {
            get
            {
                return _fileName;
            }
        }

        /// <summary>
        /// Gets and sets the targetPath of the file.
        /// </summary>
        public InstallationPath TargetPath
        {
            get
            {
                return _targetPath;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                // Assigning an equal value raises no notification. The other setters follow the
                // same rule.
                if (_targetPath != value)
                {
                    _targetPath = value;
                    OnPropertyChanged(TargetPathProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the msi-feature beyond which the file will be rolled back in case of installation failure.
        /// </summary>
        public String FeatureName
        {
            get
            {
                return _featureName;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                if (_featureName != value)
                {
                    _featureName = value;
                    OnPropertyChanged(FeatureNameProperty);
                }
            }
        }

        /// <summary>
        /// Gets and sets the FileVersionInfo of the file.
        /// </summary>
        [XmlIgnore]
        public FileVersionInfo FileVersionInfo
        {
            get
            {
                // With an empty or missing source path, which loading a project can leave behind,
                // GetVersionInfo throws on this first read.
                if (_fileVersionInfo == null)
                {
                    _fileVersionInfo = FileVersionInfo.GetVersionInfo(SourceFullPath);
                }

                return _fileVersionInfo;
            }
        }

        /// <summary>
        /// Gets the File Version of the file.
        /// </summary>
        internal Version FileVersion
        {
            get
            {
                // EmptyVersion means "not known yet", so a version given to the constructor is
                // never replaced. A FileVersion string of "2.1" gives 2.1, with Build and Revision
                // -1. A string that does not parse leaves the value empty, and parsing is tried
                // again on every read.
                if (_fileVersion == MdfHelper.EmptyVersion &&
                    !String.IsNullOrWhiteSpace(FileVersionInfo.FileVersion))
                {
                    try
                    {
                        _fileVersion = new Version(FileVersionInfo.FileVersion);
                    }
                    catch
                    {
                        // If the version string cannot be parsed, the version stays empty,
                        // which indicates that the version info is not present.
                    }
                }

                return _fileVersion;
            }
        }

        /// <summary>
        /// Gets and sets the installation condition of the file.
        /// </summary>
        public string Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                if (_condition != value)
                {
                    _condition = value;
                    OnPropertyChanged(ConditionProperty);
                }
            }
        }

        /// <summary>
        /// Gets and sets the file attributes: Active X and/or Normal OR None?
        /// </summary>
        public FileAttributeType FileAttributeType
        {
            get
            {
                return _fileAttributeType;
            }
            set
            {
                // Checked as flags, so combinations of defined values are accepted.
                Validator.ThrowIfInvalidEnumFlag((uint)value, MdfHelper.EnumFileAttributeTypeSum, "value");

                if (_fileAttributeType != value)
                {
                    _fileAttributeType = value;
                    OnPropertyChanged(FileAttributeTypeProperty);
                }
            }
        }

        /// <summary>
        /// Gets and sets whether the file is Active X normal or Act X Self-Reg.
        /// </summary>
        public bool RegisterAsActiveXServer
        {
            get
            {
                return _registerAsActiveXServer;
            }
            set
            {
                if (_registerAsActiveXServer != value)
                {
                    _registerAsActiveXServer = value;
                    OnPropertyChanged(RegisterAsActiveXServerProperty);
                }
            }
        }

        /// <summary>
        /// Gets and sets whether the file needs to be installed in GAC.
        /// </summary>
        public bool InstallToGAC
        {
            get
            {
                return _installToGAC;
            }
            set
            {
                if (_installToGAC != value)
                {
                    _installToGAC = value;
                    OnPropertyChanged(InstallToGACProperty);
                }
            }
        }

        /// <summary>
        /// Gets a collection of program execution attributes for the file.
        /// </summary>
        public IList<ProgramExecutionAttributes> ExecutionAttributes
        {
            get
            {
                if (_executionAttributes == null)
                {
                    // Unlike Shortcuts, no handler is attached, so null items are not rejected.
                    _executionAttributes = new ObservableCollection<ProgramExecutionAttributes>();
                }

                return _executionAttributes;
            }
        }

        /// <summary>
        /// Gets and sets the file type: Local to Machine OR Net IO
        /// </summary>
        public ComponentInstallationType InstallationType
        {
            get
            {
                return _componentType;
            }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof (ComponentInstallationType), "value");

                if (_componentType != value)
                {
                    _componentType = value;
                    OnPropertyChanged(InstallationTypeProperty);
                }
            }
        }

        /// <summary>
        /// Gets checksum value of the file.
        /// </summary>
        [XmlIgnore]
        public String Checksum
        {
            get
            {
                // Computed once through the native sequencer from the current source path. A value
                // set through the internal setter replaces it and is never recomputed.
                if (_checksum == null)
                {
                    _checksum = NativeCallsSequencer.Sequencer.GetChecksum(SourceFullPath);
                }

                return _checksum;
            }
            internal set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                if (_checksum != value)
                {
                    _checksum = value;
                    OnPropertyChanged(ChecksumProperty);
                }
            }
        }

        /// <summary>
        /// Gets a collection of FileShortcutAttribute.
        /// </summary>
        public virtual IList<FileShortcutAttribute> Shortcuts
        {
            get
            {
                if (_shortcuts == null)
                {
                    _shortcuts = new ObservableCollection<FileShortcutAttribute>();
                    _shortcuts.CollectionChanged += OnCollectionChanged;
                }

                return _shortcuts;
            }
        }

        /// <summary>
        /// Validates that items added to or replaced in the list are not null.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Replace carry NewItems. Removals, moves and resets are not inspected.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Check for nonnull arguments.
                foreach (object item in e.NewItems)
                {
                    if (item == null)
                    {
                        Validator.ThrowIfNullArgument(item, "item", "item is null.");
                    }
                }
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Implements dispose pattern.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Returns early once _disposed is set, so the shortcut cleanup runs at most once.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (_shortcuts != null)
                {
                    // Unhooked before clearing. With the field set to null, a later read of
                    // Shortcuts builds a fresh, empty collection.
                    _shortcuts.CollectionChanged -= OnCollectionChanged;
                    _shortcuts.Clear();
                    _shortcuts = null;
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Reads the FileShortcutAttribute node into a FileShortcutAttribute object.
        /// </summary>
        private Object LoadShortcutAttributeObjectFromXmlNode(XmlNode node)
        {
            // Returns Object to fit the callback that ProjectFileReader.GetObjectList expects. The
            // same applies to the execution-attribute loader.
            FileShortcutAttribute shortcutAttribute = new FileShortcutAttribute();
            shortcutAttribute.LoadObjectFromXml(node);
            return shortcutAttribute;
        }

        /// <summary>
        /// Reads the ProgramExecutionAttributes node into a ProgramExecutionAttributes object.
        /// </summary>
        private Object LoadExecutionAttributeObjectFromXmlNode(XmlNode node)
        {
            ProgramExecutionAttributes executionAttributes = new ProgramExecutionAttributes();
            executionAttributes.LoadObjectFromXml(node);
            return executionAttributes;
        }

        /// <summary>
        /// Sets the source path.
        /// </summary>
        /// <param name="sourcePath">The full path of the file that needs to be added in the installer.</param>
        internal void SetSourcePath(String sourcePath)
        {
            Validator.ThrowIfNullArgument(sourcePath, "sourcePath");
            Validator.ThrowIfEmptyString(sourcePath, "sourcePath");
            // _path is assigned only after all checks and the name/location split succeed, so a
            // rejected path never becomes SourceFullPath.
            Validator.ThrowIfFileNotFound(sourcePath, "sourcePath");

            MdfHelper.ExtractLocationAndFileName(sourcePath, out _fileName, out _location, "sourcePath");
            _path = sourcePath;
            _checksum = null;
            _fileVersionInfo = null;
            _fileVersion = MdfHelper.EmptyVersion;
        }

        #endregion

        #region Load Or Write Xml Methods

        /// <summary>
        /// Function to write the component to the project file.
        /// </summary>
        /// <param name="writer">An xml writer to which the object will be written to.</param>
        /// <param name="customSerializationObjects">A collection containing additional types to be serialized.</param>
        internal virtual void WriteContentsToXml(XmlWriter writer, Dictionary<Object, WriteXmlForUnknownTypeCallBack> customSerializationObjects)
        {
            // The element is named after the runtime type, so a derived class writes under its own
            // name.
            ProjectFileWriter.WriteObjectToXML(writer, GetType().Name, GetType(), this, customSerializationObjects);
        }

        /// <summary>   
        /// Function to write the file shortcut attribtues to the project file.
        /// </summary>
        internal void WriteShortcutAttributesToXml(XmlWriter writer, Object sender, Object propertyValue)
        {
            ProjectFileWriter.WriteListToXml(writer, XmlNodeNameShortcuts, Shortcuts);
        }

        /// <summary>
        /// Function to write the Execution Attributes to the project file.
        /// </summary>
        internal void WriteExecutionAttributesToXml(XmlWriter writer, Object sender, Object propertyValue)
        {
            ProjectFileWriter.WriteListToXml(writer, XmlNodeNameExecutionAttributesList, ExecutionAttributes);
        }

        /// <summary>
        /// Function to load the file entry from the XmlNode into FileEntry object. 
        /// </summary>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            // A null node leaves the entry unchanged.
            if (node != null)
            {
                string xpath;

                // Runs first and never throws for a missing file. Loading continues, and the
                // problem is recorded in SerializationValidator.Message instead.
                LoadFileSourcePath(node);

                // When the element is absent, a new GUID is generated on every load, so such an
                // entry gets a different id each time the project is opened.
                ComponentId = ProjectFileReader.GetGuidFromXmlNode(node, XmlNodeNameComponentId, Guid.NewGuid());

                // From here on, values go through the property setters, so an invalid value in the
                // file throws, and changed values raise notifications.
                TargetPath = ProjectFileReader.GetInstallationPath(node, XmlNodeNameTargetPath, DefaultTargetPath);

                FeatureName = ProjectFileReader.GetPropertyString(node, XmlNodeNameFeatureName, "");

                Condition = ProjectFileReader.GetPropertyString(node, XmlNodeNameCondition, "");

                FileAttributeType = (FileAttributeType)ProjectFileReader.GetEnumValue(node, XmlNodeNameFileAttributeType, typeof(FileAttributeType), FileAttributeType.Normal);

                InstallationType = (ComponentInstallationType)ProjectFileReader.GetEnumValue(node, XmlNodeNameInstallationType, typeof(ComponentInstallationType), ComponentInstallationType.LocalOnly);

                RegisterAsActiveXServer = ProjectFileReader.GetBoolean(node, XmlNodeNameRegisterAsActiveXServer, false);

                InstallToGAC = ProjectFileReader.GetBoolean(node, XmlNodeNameInstallToGAC, false);

                // For example "FileShortcutAttributes/FileShortcutAttribute".
                xpath = XmlNodeNameShortcuts + '/' + XmlNodeNameShortcut;

                IList shortcutsNodeList = ProjectFileReader.GetObjectList(node, xpath, typeof(FileShortcutAttribute), LoadShortcutAttributeObjectFromXmlNode);

                MdfHelper.AddToList(Shortcuts as IList, shortcutsNodeList, typeof(FileShortcutAttribute));

                xpath = XmlNodeNameExecutionAttributesList + '/' + XmlNodeNameExecutionAttributes;
                
                IList executionAttributes = ProjectFileReader.GetObjectList(node, xpath, typeof(ProgramExecutionAttributes), LoadExecutionAttributeObjectFromXmlNode);

                MdfHelper.AddToList(ExecutionAttributes as IList, executionAttributes, typeof(ProgramExecutionAttributes));
            }
        }

        /// <summary>
        /// Sets the SourceFullPath property.
        /// </summary>
        /// <param name="node"></param>
        internal virtual void LoadFileSourcePath(XmlNode node)
        {
            var fileMissingMessage = FileMissingMessage;

            String fileSourcePath = ProjectFileReader.GetInnerText(node, XmlNodeNameSourceFullPath, "");

            // File.Exists is also false for an empty path or one the process cannot access.
            if (File.Exists(fileSourcePath))
            {
                MdfHelper.ExtractLocationAndFileName(fileSourcePath, out _fileName, out _location, XmlNodeNameSourceFullPath);
                _path = fileSourcePath;
            }
            else
            {
                // The path is kept as stored even though the file is missing, so it is written
                // back unchanged on save.
                _path = fileSourcePath;

                if (!String.IsNullOrWhiteSpace(fileSourcePath))
                {
                    MdfHelper.ExtractLocationAndFileName(fileSourcePath, out _fileName, out _location, XmlNodeNameSourceFullPath);
                }
                else
                {
                    // With no usable path, the name comes from the FileName element, and _location
                    // keeps its previous value.
                    _fileName = ProjectFileReader.GetInnerText(node, XmlNodeNameFileName, "");
                }

                SerializationValidator.Message = fileMissingMessage + fileSourcePath;
            }
        }

        /// <summary>
        /// Function to write the construct program options to an xml writer.
        /// </summary>
        /// <param name="writer">The writer the contents are to be written to.</param>
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            // Keys are the collection instances themselves. The lazy getters return the same
            // instance on every read, which is what lets the writer match them to these callbacks.
            Dictionary<Object, WriteXmlForUnknownTypeCallBack> customSerializationObjects = new Dictionary<Object, WriteXmlForUnknownTypeCallBack>();

            // We have to serialize all the shortcuts and execution attributes in FileEntry since they are not InstallationComponents.
            customSerializationObjects.Add(Shortcuts, WriteShortcutAttributesToXml);
            customSerializationObjects.Add(ExecutionAttributes, WriteExecutionAttributesToXml);

            WriteContentsToXml(writer, customSerializationObjects);
        }

        #endregion
    }
}
