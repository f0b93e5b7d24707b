/*
 * Holds the user-editable settings for a built installer. These are product identity (name,
 * publisher, version, upgrade code), bitness, default install directory, summary, Windows programs
 * settings, a MAX configuration file, four observable lists of files, merge modules, registry
 * entries and programs to run, and a string property table. Most setters validate the value and
 * raise a property-change notification only when it actually changes. OnLoadObjectFromXml fills
 * the fields directly from a project node, falls back to defaults, and records any failure in
 * _validObject instead of rethrowing it. The Write*ToXml methods write the lists and the property
 * table back under the same container names the loader reads. The lists are created lazily with a
 * null-item check attached, and Dispose detaches that check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Xml;
using NationalInstruments.InstallerBuilder.Resources;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    /// Project-level installer settings owned by a Distribution. Its _throwOnError flag decides
    /// whether loading checks that referenced files exist.
    /// </summary>
    internal class UserInstaller : SerializableObject
    {
        /// <summary>
        /// Set in the constructor from the default product name, so it is non-null after
        /// construction unless a caller assigns null through the setter.
        /// </summary>
        private InstallationPath _defaultInstallationDirectory;
        private const InstallationMode DefaultInstallationMode = InstallationMode.ForceAllUsers;
        /// <summary>
        /// Starts as Guid.Empty, and loading also falls back to Guid.Empty when the node has no
        /// upgrade code.
        /// </summary>
        private Guid _upgradeCode;

        /// <summary>
        /// Static defaults are read from the resource manager once, when the type is initialized.
        /// </summary>
        private static readonly Version DefaultProductVersion = MdfHelper.DefaultVersion;
        private static readonly string DefaultManufacturer = Resource.ResourceManager.GetString("Publisher");
        private static readonly string DefaultProductName = Resource.ResourceManager.GetString("ProductName");
        /// <summary>
        /// Used only as the loading fallback. A project file without an executable-name node gets
        /// this older name, while a newly constructed instance gets DefaultInstallerExecutableName.
        /// </summary>
        private static readonly string DefaultInstallerExecutableNameOldDefault = Resource.ResourceManager.GetString("InstallerExecutableNameOldDefault");
        private static readonly string DefaultInstallerExecutableName = Resource.ResourceManager.GetString("InstallerExecutableName");

        /// <summary>
        /// The four lists and the dictionary stay null until their property getter first runs. Code
        /// inside the class should go through the getters, not the fields.
        /// </summary>
        private Dictionary<string, string> _miscProperties;
        private ObservableCollection<FileEntry> _files;
        private ObservableCollection<MergeModule> _mergeModules;
        private ObservableCollection<RegistryEntry> _registryEntries;
        private ObservableCollection<RunTargetMachineApplication> _applicationsToRun;
        /// <summary>
        /// The *Property names below serve two purposes. They are passed to OnPropertyChanged, and
        /// they are used as the lookup keys when loading from XML.
        /// </summary>
        private const string AddRemoveProgramsSettingsProperty = "WindowsProgramsSettings";
        private const string BitnessModeProperty = "BitnessMode";
        internal const string DefaultInstallationDirectoryProperty = "ApplicationDirectory";
        private const string SummaryProperty = "Summary";
        private const string UpgradeCodeProperty = "UpgradeCode";
        private const string InstallerFileNameProperty = "InstallerFileName";
        private const string ProductVersionProperty = "ProductVersion";
        private const string ProductNameProperty = "ProductName";
        private const string MaxConfigurationFileProperty = "MAXConfigurationFile";
        private const string PublisherProperty = "Publisher";
        private const string XmlNodeNameProperties = "PropertyTable";
        private const string XmlNodeNameProperty = "Property";
        private const string XmlKeyAttributeName = "Key";
        private const string XmlValueAttributeName = "Value";
        private const string XmlNodeNameUserFiles = "Files";
        private const string XmlNodeNameFileEntry = "FileEntry";
        private const string XmlNodeNameRegistries = "Registries";
        private const string XmlNodeNameRegistry = "RegistryEntry";
        private const string XmlNodeNameMergeModules = "MergeModules";
        private const string XmlNodeNameMergeModule = "MergeModule";
        private const string XmlNodeNameExistingProgramsToExecute = "ApplicationsToRunOnTargetMachine";
        private const string XmlNodeNameExistingProgramToExecute = "RunTargetMachineApplication";
        private const string XmlNodeNameDefaultInstallationDirectory = "ApplicationDirectory";
        private const string XmlNodeNameBitnessMode = "BitnessMode";
        private const string XmlNodeNameUpgradeCode = "UpgradeCode";
        private const string XmlNodeNameInstallerFileName = "InstallerFileName";
        private const string XmlNodeNameManufacturer = "Publisher";
        private const string XmlNodeNameProduct = "ProductName";
        /// <summary>
        /// The summary is loaded from the "InstallerFileSummary" node, not from "Summary".
        /// SummaryProperty is only the change-notification name.
        /// </summary>
        internal const string XmlNodeNameSummary = "InstallerFileSummary";
        internal const string XmlNodeNameARP = "WindowsProgramsSettings";
        private const string XmlNodeNameProductVersion = "ProductVersion";
        private const string XmlNodeNameUserInstaller = "UserInstaller";
        private const string XmlNodeNameProductName = "ProductName";
        private const string XmlNodeNameInstallerExecutableName = "InstallerExecutableName";
        internal const string XmlNodeNameMaxFile = "MAXConfigurationFile";
        /// <summary>
        /// Joins a container and an item name into a relative path such as "Files/FileEntry" for
        /// ProjectFileReader.GetObjectList and GetStringDictionary.
        /// </summary>
        private const string XmlNodeDelimiter = "/";
        private const string XmlAttributeKeyName = "Key";
        private const string XmlAttributeValueName = "Value";

        /// <summary>
        /// Read during loading for its _throwOnError flag.
        /// </summary>
        private Distribution _distribution;

        private string _manufacturer = DefaultManufacturer;
        private string _productName = DefaultProductName;
        private string _installerExecutableName = DefaultInstallerExecutableName;
        private BitnessMode _bitnessMode = BitnessMode.Mixed;
        private Version _productVersion = DefaultProductVersion;
        /// <summary>
        /// Loading resets to a fresh MAXFileEntry like this one whenever the loaded source path is
        /// blank.
        /// </summary>
        private MAXFileEntry _maxConfigurationFilesToImport = new MAXFileEntry();
        /// <summary>
        /// Nothing in this class assigns this field after initialization, so InstallationMode
        /// always returns ForceAllUsers here.
        /// </summary>
        private InstallationMode _installationMode = InstallationMode.ForceAllUsers;
        private SummaryProperties _summary = new SummaryProperties();
        private WindowsProgramsSettings _arpConfig = new WindowsProgramsSettings();
        private InstallerFileName _installerFileName = new InstallerFileName();
        /// <summary>
        /// Remains Default unless OnLoadObjectFromXml catches an exception. In that case it holds
        /// that exception's message.
        /// </summary>
        private ObjectPersistanceValiditor _validObject = ObjectPersistanceValiditor.Default;
        private IList<TargetDirectoryInformation> _targetDirectories = new ObservableCollection<TargetDirectoryInformation>();

        /// <summary>
        /// Computes the default install directory from the product name at construction time, which
        /// is the resource default here. Later ProductName changes do not recompute it; call
        /// UpdateDefaultApplicationPath for that.
        /// </summary>
        internal UserInstaller(Distribution dist)
        {
            this._distribution = dist;
            this.UpdateDefaultApplicationPath(this.ProductName);
        }

        /// <summary>
        /// Returns the live list instance. Unlike the lazily created lists, it has no null-item
        /// handler attached and is not touched by Dispose.
        /// </summary>
        internal IList<TargetDirectoryInformation> TargetDirectories
        {
            get { return this._targetDirectories; }
        }

        /// <summary>
        /// Gets or sets the BitnessMode.
        /// </summary>
        internal BitnessMode BitnessMode
        {
            get
            {
                return this._bitnessMode;
            }
            set
            {
                // Enum comparison, so assigning the current mode raises no notification.
                if (this._bitnessMode != value)
                {
                    this._bitnessMode = value;
                    OnPropertyChanged(BitnessModeProperty);
                }
            }
        }


        /// <summary>
        /// Gets or sets the directory on the target machine where the product files should be installed
        /// </summary>
        internal InstallationPath DefaultInstallationDirectory
        {
            get
            {
                return this._defaultInstallationDirectory;
            }
            set
            {
                // Compares by reference, so an equal but distinct InstallationPath still raises a
                // notification. The setter does not reject null.
                if (!Object.ReferenceEquals(this._defaultInstallationDirectory, value))
                {
                    this._defaultInstallationDirectory = value;
                    OnPropertyChanged(DefaultInstallationDirectoryProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the upgrade code to use in the MSI.
        /// </summary>
        internal Guid UpgradeCode
        {
            get
            {
                return this._upgradeCode;
            }
            set
            {
                // Guid compares by value, so reassigning the same code is silent.
                if (this._upgradeCode != value)
                {
                    this._upgradeCode = value;
                    OnPropertyChanged(UpgradeCodeProperty);
                }
            }
        }

        /// <summary>
        /// Gets the misc. properties supplied by the user.
        /// </summary>
        internal virtual Dictionary<string, string> PropertyTable
        {
            // Created on first access. Edits to the dictionary raise no change notification.
            get
            {
                if (this._miscProperties == null)
                    this._miscProperties = new Dictionary<string, string>();

                return this._miscProperties;
            }
        }
        /// <summary>
        /// Gets the list of FileEntry objects that were supplied by the user to add to the
        /// final installer.
        /// </summary>
        internal virtual IList<FileEntry> UserFiles
        {
            // The first access creates the list and attaches OnCollectionChanged, so null items
            // are rejected. MergeModules, RegistryEntries and ApplicationsToRunOnTargetMachine
            // follow the same pattern.
            get
            {
                if (this._files == null)
                {
                    this._files = new ObservableCollection<FileEntry>();
                    this._files.CollectionChanged += OnCollectionChanged;
                }
                return this._files;
            }
        }

        /// <summary>
        /// Gets the list of MergeModules objects that were supplied by the user to add to the
        /// final installer.
        /// </summary>
        internal virtual IList<MergeModule> MergeModules
        {
            get
            {
                if (this._mergeModules == null)
                {
                    this._mergeModules = new ObservableCollection<MergeModule>();
                    this._mergeModules.CollectionChanged += OnCollectionChanged;
                }
                return this._mergeModules;
            }
        }

        /// <summary>
        /// Gets the list of Registries that were supplied by the user to add to the
        /// final installer.
        /// </summary>
        internal virtual IList<RegistryEntry> RegistryEntries
        {
            get
            {
                if (this._registryEntries == null)
                {
                    this._registryEntries = new ObservableCollection<RegistryEntry>();
                    this._registryEntries.CollectionChanged += OnCollectionChanged;
                }
                return this._registryEntries;
            }
        }

        /// <summary>
        /// Gets the list of ApplicationsToRunOnTargetMachine that were supplied by the user to add to the
        /// final installer.
        /// </summary>
        internal virtual IList<RunTargetMachineApplication> ApplicationsToRunOnTargetMachine
        {
            get
            {
                if (this._applicationsToRun == null)
                {
                    this._applicationsToRun = new ObservableCollection<RunTargetMachineApplication>();
                    this._applicationsToRun.CollectionChanged += OnCollectionChanged;
                }
                return this._applicationsToRun;
            }
        }

        /// <summary>
        /// Gets or sets the Max file to import
        /// </summary>
        internal MAXFileEntry MAXConfigurationFile
        {
            get
            {
                return this._maxConfigurationFilesToImport;
            }
            set
            {
                // Checks null first, then that the source file exists, so a replacement entry must
                // point to an existing file. Loading writes the field directly and skips both
                // checks.
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfFileNotFound(value.SourceFullPath, "value");
                if (!Object.ReferenceEquals(this._maxConfigurationFilesToImport, value))
                {
                    this._maxConfigurationFilesToImport = value;
                    OnPropertyChanged(MaxConfigurationFileProperty);
                }
            }
        }

        internal InstallerFileName InstallerFileName
        {
            get
            {
                return this._installerFileName;
            }
            set
            {
                // Rejects null. Any non-null instance other than the current one raises a
                // notification.
                Validator.ThrowIfNullArgument(value, "value");
                if (!Object.ReferenceEquals(this._installerFileName, value))
                {
                    this._installerFileName = value;
                    OnPropertyChanged(InstallerFileNameProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Product Version of the installer
        /// </summary>
        internal Version ProductVersion
        {
            get
            {
                return this._productVersion;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // Version's != operator compares by value, so an equal but distinct Version object
                // causes no notification.
                Validator.ThrowIfInvalidVersion(value, "value");

                if (this._productVersion != value)
                {
                    this._productVersion = value;
                    OnPropertyChanged(ProductVersionProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the publisher of the installer
        /// </summary>
        internal string Publisher
        {
            get
            {
                return this._manufacturer;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // Null and empty strings are rejected before comparison, and string != compares by
                // content.
                Validator.ThrowIfEmptyString(value, "value");

                if (this._manufacturer != value)
                {
                    this._manufacturer = value;
                    OnPropertyChanged(PublisherProperty);
                }
            }
        }

        /// <summary>
        /// Gets the InstallationMode to be used for the MSI.
        /// </summary>
        internal InstallationMode InstallationMode
        {
            // Read-only; see the field initializer.
            get
            {
                return this._installationMode;
            }
        }

        /// <summary>
        /// Gets or sets the Name of the product
        /// </summary>
        internal string ProductName
        {
            get
            {
                return this._productName;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                // Changing the name does not move DefaultInstallationDirectory, which keeps the
                // path derived from the earlier name.
                if (this._productName != value)
                {
                    this._productName = value;
                    OnPropertyChanged(ProductNameProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Name of the installer executable
        /// </summary>
        public string InstallerExecutableName
        {
            get
            {
                return this._installerExecutableName;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                // Unlike the other setters, this one assigns without calling OnPropertyChanged, so
                // listeners are not told about the new name.
                if (this._installerExecutableName != value)
                {
                    this._installerExecutableName = value;
                }
            }
        }


        internal SummaryProperties Summary
        {
            get
            {
                return this._summary;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // Reference comparison, as with the other object-valued settings.
                if (!ReferenceEquals(this._summary, value))
                {
                    this._summary = value;
                    OnPropertyChanged(SummaryProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Setting for the Control Panel item's Windows Installer key property.
        /// </summary>
        internal WindowsProgramsSettings WindowsProgramsSettings
        {
            get
            {
                return this._arpConfig;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // Null is rejected. The settings object is replaced as a whole rather than copied.
                if (!ReferenceEquals(this._arpConfig, value))
                {
                    this._arpConfig = value;
                    OnPropertyChanged(AddRemoveProgramsSettingsProperty);
                }
            }
        }

        /// <summary>
        /// Only Add and Replace carry new items to check; Remove, Move and Reset pass through.
        /// ObservableCollection raises this event after the item is already stored, so any
        /// exception thrown here surfaces from Add or the indexer after the change has happened.
        /// </summary>
        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var item in e.NewItems)
                {
                    if (item == null)
                    {
                        // Reached only when item is null, so this always hands a null to the
                        // validator.
                        Validator.ThrowIfNullArgument(item, "item", "item is null.");
                    }
                }
            }
        }

        /// <summary>
        /// Builds a path named directoryName relative to the "ProgramFilesFolder" directory key. It
        /// stores the path without a change notification and also returns it, so the loader can use
        /// the result as its fallback. For example, a product named "Demo" yields a Demo folder
        /// under ProgramFilesFolder.
        /// </summary>
        internal InstallationPath UpdateDefaultApplicationPath(string directoryName)
        {
            this._defaultInstallationDirectory = InstallationPath.CreateRelativePathDirectoryTableKey(directoryName, "ProgramFilesFolder");
           return this._defaultInstallationDirectory;
        }

        /// <summary>
        /// Releases the four lazily created lists. It detaches the handler, clears each list and
        /// nulls the field, so a later getter call creates a fresh empty list. PropertyTable and
        /// TargetDirectories are left as they are.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here without touching the lists again.
            if (this._disposed) return;

            if (disposing)
            {
                if (this._files != null)
                {
                    // The handler is detached before Clear. Clear raises a Reset event, which the
                    // handler would ignore anyway.
                    this._files.CollectionChanged -= OnCollectionChanged;
                    this._files.Clear();
                    this._files = null;
                }

                if (this._mergeModules != null)
                {
                    this._mergeModules.CollectionChanged -= OnCollectionChanged;
                    this._mergeModules.Clear();
                    this._mergeModules = null;
                }

                if (this._registryEntries != null)
                {
                    this._registryEntries.CollectionChanged -= OnCollectionChanged;
                    this._registryEntries.Clear();
                    this._registryEntries = null;
                }

                if (this._applicationsToRun != null)
                {
                    this._applicationsToRun.CollectionChanged -= OnCollectionChanged;
                    this._applicationsToRun.Clear();
                    this._applicationsToRun = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Assigns fields directly, so no property-change notifications fire and setter validation
        /// is skipped. The product name must be read before the install directory, because the
        /// directory's fallback is derived from it. List items are appended, not substituted, so
        /// loading into an instance that already has entries accumulates them. Any exception leaves
        /// the fields assigned so far in place and is recorded in _validObject. A null node changes
        /// nothing.
        /// </summary>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                try
                {
                    ((ISerializableObject)this._summary).LoadObjectFromXml(ProjectFileReader.SelectSingleNodeThatMatchesObjectProperty(node, XmlNodeNameSummary));
                    ((ISerializableObject)this._arpConfig).LoadObjectFromXml(ProjectFileReader.SelectSingleNodeThatMatchesObjectProperty(node, AddRemoveProgramsSettingsProperty));

                    // Loads into a new entry rather than the current one, so a blank result can be
                    // discarded cleanly just below.
                    MAXFileEntry maxEntry=new MAXFileEntry();
                    ((ISerializableObject)maxEntry).LoadObjectFromXml(ProjectFileReader.SelectSingleNodeThatMatchesObjectProperty(node, MaxConfigurationFileProperty));
                    this._maxConfigurationFilesToImport = maxEntry;

                    //if the source full path is empty then set it to blank
                    if (string.IsNullOrWhiteSpace(this._maxConfigurationFilesToImport.SourceFullPath) )
                    {
                        this._maxConfigurationFilesToImport = new MAXFileEntry();
                    }


                    // Falls back to Mixed, the same value a new instance starts with.
                    this._bitnessMode = (BitnessMode)ProjectFileReader.GetEnumValue(node, BitnessModeProperty, typeof(BitnessMode), BitnessMode.Mixed);

                    // The next statement calls UpdateDefaultApplicationPath with this freshly
                    // loaded name, which also overwrites the field. GetInstallationPath then
                    // either keeps that derived path as its fallback or replaces it with the path
                    // stored in the node.
                    this._productName = ProjectFileReader.GetPropertyString(node, ProductNameProperty, DefaultProductName);
                    //directoryTableKey is null or the source full path is empty set it to default value
                    this._defaultInstallationDirectory = ProjectFileReader.GetInstallationPath(node, DefaultInstallationDirectoryProperty, UpdateDefaultApplicationPath(this.ProductName));

                    this._upgradeCode = ProjectFileReader.GetGuidFromXmlNode(node, UpgradeCodeProperty, Guid.Empty);
                    this._manufacturer = ProjectFileReader.GetPropertyString(node, PublisherProperty, DefaultManufacturer);
                    // Falls back to the same MdfHelper.DefaultVersion used for new instances.
                    this._productVersion = ProjectFileReader.GetVersionFromXmlNode(node, ProductVersionProperty, MdfHelper.DefaultVersion);
                    // Missing node falls back to the older default executable name (see
                    // DefaultInstallerExecutableNameOldDefault).
                    this._installerExecutableName = ProjectFileReader.GetPropertyString(node, XmlNodeNameInstallerExecutableName, DefaultInstallerExecutableNameOldDefault);

                    // Each call selects item nodes by the path "Container/Item" and builds one
                    // object per node with the given factory method. The FileEntry and MergeModule
                    // factories may throw for a missing file, which ends up in the catch below.
                    IList fileList = ProjectFileReader.GetObjectList(node, XmlNodeNameUserFiles + XmlNodeDelimiter + XmlNodeNameFileEntry, typeof(FileEntry), LoadFileEntryObjectFromXmlNode);
                    IList registriesToAdd = ProjectFileReader.GetObjectList(node, XmlNodeNameRegistries + XmlNodeDelimiter + XmlNodeNameRegistry, typeof(RegistryEntry), LoadRegistriesObjectFromXmlNode);
                    IList mmToAdd = ProjectFileReader.GetObjectList(node, XmlNodeNameMergeModules + XmlNodeDelimiter + XmlNodeNameMergeModule, typeof(MergeModule), LoadMergeModuleObjectFromXmlNode);
                    IList programsToExecute = ProjectFileReader.GetObjectList(node, XmlNodeNameExistingProgramsToExecute + XmlNodeDelimiter + XmlNodeNameExistingProgramToExecute, typeof(RunTargetMachineApplication), LoadExistingProgramsToExecuteObjectFromXmlNode);
                    // Reads each "PropertyTable/Property" element's Key and Value attributes into
                    // a string dictionary.
                    IDictionary<string, string> properties = ProjectFileReader.GetStringDictionary(node, XmlNodeNameProperties + XmlNodeDelimiter + XmlNodeNameProperty, XmlKeyAttributeName, XmlValueAttributeName);


                    // The additions go through the lazy getters, so each list exists and has its
                    // null-item handler attached before items arrive.
                    AddToUserFilesList(fileList);
                    AddToMergeModulesList(mmToAdd);
                    AddToExistingProgramsToExecuteList(programsToExecute);
                    AddToRegistriesList(registriesToAdd);
                    AddToPropertiesToDictionary(properties);

                }
                catch (Exception e)
                {
                    // Only the message is kept, and the second argument is null. The caller must
                    // inspect _validObject to learn that loading failed.
                    this._validObject = new ObjectPersistanceValiditor(e.Message, null);
                }
            }
        }

        /// <summary>
        /// A null node yields an empty FileEntry. Otherwise the entry loads itself. If the
        /// distribution's _throwOnError is set, it also requires SourceFullPath to exist, and the
        /// exception aborts the whole load.
        /// </summary>
        private object LoadFileEntryObjectFromXmlNode(XmlNode node)
        {
            FileEntry retVal = new FileEntry();
            if (node != null)
            {
                retVal.LoadObjectFromXml(node);
                if (_distribution._throwOnError)
                {
                    Validator.ThrowIfFileNotFound(retVal.SourceFullPath);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Registry entries have no file to check, so they are loaded without validation.
        /// </summary>
        private object LoadRegistriesObjectFromXmlNode(XmlNode node)
        {
            RegistryEntry retVal = new RegistryEntry();
            if (node != null)
            {
                retVal.LoadObjectFromXml(node);
            }

            return retVal;
        }

        /// <summary>
        /// Same pattern as file entries, but the existence check uses the module's Path.
        /// </summary>
        private object LoadMergeModuleObjectFromXmlNode(XmlNode node)
        {
            MergeModule retVal = new MergeModule();
            if (node != null)
            {
                retVal.LoadObjectFromXml(node);
                if (_distribution._throwOnError)
                {
                    Validator.ThrowIfFileNotFound(retVal.Path);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Loaded without any existence check.
        /// </summary>
        private object LoadExistingProgramsToExecuteObjectFromXmlNode(XmlNode node)
        {
            RunTargetMachineApplication retVal = new RunTargetMachineApplication();
            if (node != null)
            {
                retVal.LoadObjectFromXml(node);
            }

            return retVal;
        }

        /// <summary>
        /// The as-cast skips nulls and objects of other types, so only RunTargetMachineApplication
        /// instances reach the list.
        /// </summary>
        private void AddToExistingProgramsToExecuteList(IList sourceList)
        {
            foreach (var obj in sourceList)
            {
                RunTargetMachineApplication app = obj as RunTargetMachineApplication;
                if (app != null)
                {
                    this.ApplicationsToRunOnTargetMachine.Add(app);
                }
            }
        }

        /// <summary>
        /// Same filtering as the other AddTo helpers, here for FileEntry objects.
        /// </summary>
        private void AddToUserFilesList(IList sourceList)
        {
            foreach (var obj in sourceList)
            {
                FileEntry app = obj as FileEntry;
                if (app != null)
                {
                    this.UserFiles.Add(app);
                }
            }
        }

        /// <summary>
        /// Same filtering, for RegistryEntry objects.
        /// </summary>
        private void AddToRegistriesList(IList sourceList)
        {
            foreach (var obj in sourceList)
            {
                RegistryEntry regKey = obj as RegistryEntry;
                if (regKey != null)
                {
                    this.RegistryEntries.Add(regKey);
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if a key is already in PropertyTable. For
        /// example, loading the same node twice into one instance fails on the first repeated key,
        /// and the exception is recorded in _validObject.
        /// </summary>
        private void AddToPropertiesToDictionary(IDictionary<string, string> source)
        {
            foreach (var key in source.Keys)
            {
                if (key != null)
                {
                    string temp = "";
                    source.TryGetValue(key, out temp);
                    this.PropertyTable.Add(key, temp);
                }
            }
        }

        /// <summary>
        /// Same filtering, for MergeModule objects.
        /// </summary>
        private void AddToMergeModulesList(IList sourceList)
        {
            foreach (var obj in sourceList)
            {
                MergeModule mm = obj as MergeModule;
                if (mm != null)
                {
                    this.MergeModules.Add(mm);
                }
            }
        }

        /// <summary>
        /// The sender and propertyValue arguments are not used; the data always comes from this
        /// instance. Reading PropertyTable creates the empty dictionary if nothing has accessed it
        /// yet.
        /// </summary>
        internal void WritePropertyTableToXml(XmlWriter writer, object sender, object propertyValue)
        {
            ProjectFileWriter.WriteDictionaryToXml(writer, XmlNodeNameProperties, XmlNodeNameProperty,
                XmlKeyAttributeName, XmlValueAttributeName, this.PropertyTable);
        }

        /// <summary>
        /// Writes under "Files", the same container name the loader reads. Reading UserFiles here
        /// creates the list if it was never touched.
        /// </summary>
        internal void WriteUserFilesToXml(XmlWriter writer, object sender, object propertyValue)
        {
            ProjectFileWriter.WriteListToXml(writer, XmlNodeNameUserFiles, this.UserFiles);
        }

        /// <summary>
        /// Container "Registries" matches the load path "Registries/RegistryEntry".
        /// </summary>
        internal void WriteRegistriesToXml(XmlWriter writer, object sender, object propertyValue)
        {
            ProjectFileWriter.WriteListToXml(writer, XmlNodeNameRegistries, this.RegistryEntries);
        }

        /// <summary>
        /// Container "MergeModules" matches the load path "MergeModules/MergeModule".
        /// </summary>
        internal void WriteMergeModulesToXml(XmlWriter writer, object sender, object propertyValue)
        {
            ProjectFileWriter.WriteListToXml(writer, XmlNodeNameMergeModules, this.MergeModules);
        }

        /// <summary>
        /// Container "ApplicationsToRunOnTargetMachine" matches the load path used in
        /// OnLoadObjectFromXml.
        /// </summary>
        internal void WriteExistingProgramsToExecuteToXml(XmlWriter writer, object sender, object propertyValue)
        {
            ProjectFileWriter.WriteListToXml(writer, XmlNodeNameExistingProgramsToExecute, this.ApplicationsToRunOnTargetMachine);
        }
    }
}
