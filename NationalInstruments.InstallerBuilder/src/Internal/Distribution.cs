using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Text;
using System.Xml;
using NationalInstruments.Mdf;
using NationalInstruments.InstallerBuilder.Resources;
using System.ComponentModel;
using System.IO;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>Contains the input required to run the build utility.</summary>
    /// <remarks>This class is used to build executable and package it along with products (ISO images) or any of its dependents into an MSI.</remarks>
    internal class Distribution : SerializableObject
    {
        #region Member Variables

        private UserInstaller _userInstaller;
        internal InstallerProjectFileReaderWriter _tempProjectWriter;
        private bool _scheduleReboot;
        private ObservableCollection<ProductSelection> _niProducts;

        // Event keys
        internal Object EventBeforeBuild = new object();
        internal Object EventAfterBuild = new object();
        internal Object EventBuildProgressChanged = new object();
        internal Object EventNewMessageGenerated = new object();

        private const string UserInstallerProperty = "UserInstaller";
        private const string SelectedProductsProperty = "SelectedProducts";
        private const string InstallationUIProperty = "InstallationUI";
        private const string BuildOutputProperty = "BuildOutput";
        private const string LaunchConditionProperty = "LaunchCondition";
        private const string ScheduleRebootProperty = "ScheduleReboot";
        private const string IdProperty = "Id";
        private const string VersionProperty = "Version";
        private const string AllowDirectorySelectionProperty = "AllowDirectorySelection";
        private const string UnavailableProductsDialogSettingsProperty = "UnavailableProductsDialogSettings";

        // MDF Security
        internal ObjectPersistanceValiditor _validObject = ObjectPersistanceValiditor.Default;

        /// <summary>
        /// Read once per AppDomain from the resources and shared by every instance as the starting
        /// title.
        /// </summary>
        private static readonly string DefaultTitle = Resource.ResourceManager.GetString("Title");
        private static readonly string XmlNodeNameInstallationUISettings = InstallationUISettings.XMLNodeNameUISettings;
        private const string XmlNodeNameSelectedProducts = "SelectedProducts";
        private const string XmlNodeNameVersion = "Version";
        private const string XmlNodeNameId = "Id";
        private const string XmlNodeNameScheduleReboot = "ScheduleReboot";
        private const string XmlNodeNameLaunchCondition = "LaunchCondition";
        private const string XmlNodeNameBuildOutputSettings = "BuildOutputSettings";

        /// <summary>
        /// _id stays Guid.Empty until the Id getter or a project load assigns a real value.
        /// </summary>
        private Version _version = MdfHelper.DefaultVersion;
        private Guid _id = Guid.Empty;
        private string _title = DefaultTitle;
        private Installer _installerObject;

        private InstallationUISettings _uiConfiguration = new InstallationUISettings();
        private BuildOutputSettings _buildOutputConfiguration = new BuildOutputSettings();
        private UnavailableProductsDialogSettings _unavailableProductsDialog = new UnavailableProductsDialogSettings();
        private InstallerLaunchCondition _launchCondition = new InstallerLaunchCondition();
        private bool _raiseNewMessageCallback;
        /// <summary>
        /// Directory selection is allowed unless the project or a caller turns it off.
        /// </summary>
        private bool _allowDirectorySelection = true;

        internal bool _throwOnError;

        #endregion

        #region Constructors

        /// <summary>
        /// <text>Instantiates the Distribution class.</text>
        /// </summary>
        internal Distribution(Installer installerObject)
        {
            _userInstaller = new UserInstaller(this);
            _installerObject = installerObject;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Unlike the other settings, changing this flag raises no PropertyChanged.
        /// </summary>
        internal bool RaiseNewMessageCallback
        {
            get { return _raiseNewMessageCallback; }
            set
            {
                if (_raiseNewMessageCallback != value)
                {
                    _raiseNewMessageCallback = value;
                }
            }
        }

        internal Installer InstallerObject
        {
            get { return _installerObject; }
            private set
            {
                if (_installerObject != value)
                {
                    _installerObject = value;
                }
            }
        }

        /// <summary>
        /// Returns the same shared sequencer that the Build overloads also reach through
        /// NativeCallsSequencer.Sequencer.
        /// </summary>
        internal static NativeCallsSequencer Sequencer
        {
            get
            {
                return NativeCallsSequencer.Sequencer;
            }
        }

        /// <summary>
        /// This property contains a list of client-specified installers to run as part of the installation process.
        /// </summary>
        internal UserInstaller UserInstaller
        {
            get { return _userInstaller; }
            set
            {
                // Null is rejected here, so UserInstaller stays non-null until Dispose clears it.
                Validator.ThrowIfNullArgument(value, "value");
                if (_userInstaller != value)
                {
                    _userInstaller = value;
                    OnPropertyChanged(UserInstallerProperty);
                }
            }
        }

        /// <summary>
        /// This property contains a list of the products to install.
        /// </summary>
        internal virtual IList<ProductSelection> SelectedProducts
        {
            get
            {
                // The collection is created on first access so the null check is attached before
                // any item can be added.
                if (_niProducts == null)
                {
                    _niProducts = new ObservableCollection<ProductSelection>();
                    _niProducts.CollectionChanged += OnProductSelectionCollectionChanged;
                }
                return _niProducts;
            }
        }

        /// <summary>
        /// This property contains the installer UI settings.
        /// </summary>
        internal InstallationUISettings InstallationUISettings
        {
            get { return _uiConfiguration; }
            set
            {
                // Like the other setters, this notifies only when != reports a change, so
                // assigning the same instance again raises nothing.
                if (_uiConfiguration != value)
                {
                    _uiConfiguration = value;
                    OnPropertyChanged(InstallationUIProperty);
                }
            }
        }

        /// <summary>
        /// This property contains the custom installer build output locations and attributes.
        /// </summary>
        internal BuildOutputSettings BuildOutputSettings
        {
            get { return _buildOutputConfiguration; }
            set
            {
                if (_buildOutputConfiguration != value)
                {
                    _buildOutputConfiguration = value;
                    OnPropertyChanged(BuildOutputProperty);
                }
            }
        }

        /// <summary>
        /// This property contains the launch condition required to install the target machine.
        /// </summary>
        internal InstallerLaunchCondition LaunchCondition
        {
            get { return _launchCondition; }
            set
            {
                if (_launchCondition != value)
                {
                    _launchCondition = value;
                    OnPropertyChanged(LaunchConditionProperty);
                }
            }
        }

        /// <summary>
        /// This property specifies to starts a timer for a reboot to run after the installer has completed.
        /// </summary>
        /// For more information, <text>view the description of the ScheduleReboot value: http://msdn2.microsoft.com/en-us/library/aa368958.aspx</text>
        internal bool ScheduleReboot
        {
            get { return _scheduleReboot; }
            set
            {
                if (_scheduleReboot != value)
                {
                    _scheduleReboot = value;
                    OnPropertyChanged(ScheduleRebootProperty);
                }
            }
        }

        /// <summary>
        /// This property indicates whether the user can change the top level directory they install the product to.
        /// </summary>
        internal bool AllowDirectorySelection
        {
            get { return _allowDirectorySelection; }
            set
            {
                if (_allowDirectorySelection != value)
                {
                    _allowDirectorySelection = value;
                    OnPropertyChanged(AllowDirectorySelectionProperty);
                }
            }
        }

        /// <summary>
        /// This property tells whether the progress event handler is null or not.
        /// </summary>
        internal bool IsBuildProgressEventHandlerNull
        {
            get
            {
                // True when no BuildProgressChanged handler is registered.
                if (Events[EventBuildProgressChanged] != null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// This property contains the Guid for the installer being built.
        /// </summary>
        internal Guid Id
        {
            get
            {
                // Reading Id when it is Guid.Empty creates and stores a new Guid without raising
                // PropertyChanged. Setting Guid.Empty therefore gives a fresh Guid on the next
                // read.
                if (_id == Guid.Empty)
                {
                    _id = Guid.NewGuid();
                }
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged(IdProperty);
                }
            }
        }

        /// <summary>
        /// This property contains the settings for the warning dialog displayed when products are unavailable.
        /// </summary>
        public UnavailableProductsDialogSettings UnavailableProductsDialogSettings
        {
            get
            {
                return _unavailableProductsDialog;
            }
            set
            {
                if (_unavailableProductsDialog != value)
                {
                    _unavailableProductsDialog = value;
                    OnPropertyChanged(UnavailableProductsDialogSettingsProperty);
                }
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// <text>FIRES IN RESPONSE TO: <see cref="Build()"/> and <see cref="Build(out IBuildOutput)"/>.</text>
        /// <text>Event triggered by the client before building an installer with the build utility. Unmanaged code will call this event. Do not call from client code.</text>
        /// </summary>
        public event CancelEventHandler BeforeBuild
        {
            add
            {
                // Locking serializes changes to the Events handler list across threads. The event
                // keys and this lock are per instance.
                lock (this)
                {
                    Events.AddHandler(EventBeforeBuild, value);
                }
            }
            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(EventBeforeBuild, value);
                }
            }
        }

        /// <summary>
        /// <text>FIRES IN RESPONSE TO: <see cref="Build(string, bool, Internal.Language, out IBuildOutput)"/> or <see cref="Build(out IBuildOutput)"/>.</text>
        /// <value>This event is triggered after an installer has been built. Unmanaged code will call this event. Do not call from client code.</value>
        /// </summary>
        /// <value>To get the result of the compilation, view the <text><see cref="IBuildOutput.BuildStatus"/></text> and <see cref="IBuildOutput.BuildMessages"/> in the event arguments.</value>
        public event EventHandler AfterBuild
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(EventAfterBuild, value);
                }
            }
            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(EventAfterBuild, value);
                }
            }
        }

        /// <summary>
        /// <text>FIRES IN RESPONSE TO: Adding Custom Events using the <text><see cref="EventTriggerType"/>of <see cref="EventTriggerType.IntervalTicks"/> or <see cref="EventTriggerType.Messages"/>.</text></text>
        /// <text>Event fires when the Event Callback Interval is reached or messages are generated. Unmanaged code will call this event. Do not call from client code.</text>
        /// </summary>
        public event BuildProgressEventHandler BuildProgressChanged
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(EventBuildProgressChanged, value);
                }
            }
            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(EventBuildProgressChanged, value);
                }
            }
        }

        /// <summary>
        /// <text>FIRES IN RESPONSE TO: <see cref="Build(string, bool, Internal.Language, out IBuildOutput)"/> or <see cref="Build(out IBuildOutput)"/>.</text>
        /// <text>Event triggered by build utility when a new message is generated. Unmanaged code will call this event. Do not call from client code.</text>
        /// </summary>
        public event NewMessageEventHandler NewMessageGenerated
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(EventNewMessageGenerated, value);
                }
            }
            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(EventNewMessageGenerated, value);
                }
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// <text>Compiles the installer using the settings defined in your InstallerProject object.</text>
        /// <text>During the build process, your installer settings in the InstallerProject object will be converted into a text file referred to as the custom action data file. This file is referenced by a native installer which reads the file and performs the actions to install the products and generate a log file. Afterwards, the installer packages all the installers into a single setup.exe and msi file.</text>
        /// </summary>
        /// <remarks>This API does not provide the return value of the compilation, such information can only be found on the error log file.</remarks>
        /// <exception cref="NationalInstruments.Mdf.MdfException">Throws an exception if the installer cannot be successfully compiled.</exception>
        internal void Build()
        {
            // The build directory is set on the sequencer before each Build call. All four
            // overloads keep this order.
            Sequencer.SetBuildDirectoryInternal(this);
            // Uses the default debug log path, logging enabled and the default language.
            NativeCallsSequencer.Sequencer.Build(this, MdfHelper.GetDefaultDebugLogFilePath(this), true, MdfHelper.DefaultLanguage);
        }

        /// <summary>
        /// <text>Compiles the installer using the settings defined in your InstallerProject object.</text>
        /// <text>During the build process, your installer settings in the InstallerProject object will be converted into a text file referred to as the custom action data file. This file is referenced by a native installer which reads the file and performs the actions to install the products and generate a log file. Afterwards, the installer packages all the installers into a single setup.exe and msi file.</text>
        /// </summary>
        /// <param name="buildOutput">A <see cref="IBuildOutput"/> object that contains the build status of the process and previously generated build messages.</param>
        /// <exception cref="NationalInstruments.Mdf.MdfException">Throws an exception if the installer cannot be successfully compiled.</exception>
        internal void Build(out IBuildOutput buildOutput)
        {
            Sequencer.SetBuildDirectoryInternal(this);
            // Same as Build() but also returns the build status and messages through buildOutput.
            NativeCallsSequencer.Sequencer.Build(this, MdfHelper.GetDefaultDebugLogFilePath(this), true, MdfHelper.DefaultLanguage, true, out buildOutput);
        }

        /// <summary>
        /// <text>Compiles the installer using the settings defined in your InstallerProject object.</text>
        /// <text>During the build process, your installer settings in the InstallerProject object will be converted into a text file referred to as the custom action data file. This file is referenced by a native installer which reads the file and performs the actions to install the products and generate a log file. Afterwards, the installer packages all the installers into a single setup.exe and msi file.</text>
        /// </summary>
        /// <param name="debugLogFile">Path to store the log file (typically the message long file).</param>
        /// <param name="enableLogging">Sets up the generation of log file.</param>
        /// <param name="language">Language to set during built time.</param>
        /// <remarks>This API does not provide the return value of the compilation, such information can only be found on the error log file.</remarks>
        /// <exception cref="NationalInstruments.Mdf.MdfException">Throws an exception if the installer cannot be successfully compiled.</exception>
        internal void Build(string debugLogFile, bool enableLogging, Language language)
        {
            Sequencer.SetBuildDirectoryInternal(this);
            NativeCallsSequencer.Sequencer.Build(this, debugLogFile, enableLogging, language);
        }

        /// <summary>
        /// <text>Compiles the installer using the settings defined in your InstallerProject object.</text>
        /// <text>During the build process, your installer settings in the InstallerProject object will be converted into a text file referred to as the custom action data file. This file is referenced by a native installer which reads the file and performs the actions to install the products and generate a log file. Afterwards, the installer packages all the installers into a single setup.exe and msi file.</text>
        /// </summary>
        /// <param name="debugLogFile">Path to store the log file (typically the message long file).</param>
        /// <param name="enableLogging">Sets up the generation of log file.</param>
        /// <param name="language">Language to set during built time.</param>
        /// <param name="buildOutput">A <see cref="IBuildOutput"/> object that contains the build status of the process and previously generated build messages.</param>
        /// <exception cref="NationalInstruments.Mdf.MdfException">Throws an exception if the installer cannot be successfully compiled.</exception>
        internal void Build(string debugLogFile, bool enableLogging, Language language, out IBuildOutput buildOutput)
        {
            Sequencer.SetBuildDirectoryInternal(this);
            NativeCallsSequencer.Sequencer.Build(this, debugLogFile, enableLogging, language, true, out buildOutput);
        }

        /// <summary>
        /// This method cancels the build process and undoes all the associated transactions.
        /// </summary>
        internal static void AbortBuild()
        {
            // Static because it goes to the shared sequencer and not to one Distribution.
            NativeCallsSequencer.Sequencer.AbortBuild();
        }

        /// <summary>
        /// <text>Obtains the amount of installer media requred to distribute the selected products.</text>
        /// <text>You can invoke this method at any time to get the total kilobytes of media required for the selected products.</text>
        /// </summary>
        /// Returns a value indicating the amount of media required for the selected products.
        internal uint GetMediaCostForNIProducts()
        {
            // The result comes from the sequencer for the current selection, in kilobytes per the
            // summary.
            return NativeCallsSequencer.Sequencer.GetMediaCostForNIProducts(this);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// This method sets the built in managed resources loaded by this distribution to null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call does nothing because of the _disposed guard.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Detach all built-in resources loaded in this distribution
                    if (_niProducts != null)
                    {
                        // The handler is removed before Clear so the collection keeps no reference
                        // to this object once it is dropped.
                        _niProducts.CollectionChanged -= OnProductSelectionCollectionChanged;
                        _niProducts.Clear();
                        // Setting the field to null means a later read of SelectedProducts builds
                        // a new empty collection.
                        _niProducts = null;
                    }
                    _installerObject = null;
                    _userInstaller = null;
                }
                base.Dispose(disposing);
            }
        }

        internal virtual String GetXmlRootName()
        {
            // Uses the runtime type name, so a derived class writes its own name as the XML root.
            return GetType().Name;
        }

        internal virtual void BuildStageMdfInitialized()
        {
            // This and the next three methods delegate to InstallerObject, which must not be null,
            // so they fail after Dispose.
            InstallerObject.BuildStageMdfInitialized();
        }

        internal virtual void BuildStageDeveloperOptionsConfigured()
        {
            InstallerObject.BuildStageDeveloperOptionsConfigured();
        }

        internal virtual BuildMode GetBuildMode()
        {
            return InstallerObject.GetBuildMode();
        }

        internal virtual Language GetLanguage(Language language)
        {
            return InstallerObject.GetLanguage(language);
        }

        /// <summary>
        /// Compares with == on an interface type, which is reference equality. Returns false for an
        /// empty selection.
        /// </summary>
        internal bool IsProductFlavorPresentInSelectedProducts(IProductFlavor flavor)
        {
            foreach (ProductSelection productSelection in SelectedProducts)
            {
                if (productSelection.ProductFlavor == flavor)
                {
                    return true;
                }
            }
            return false;
        }

        internal UIntPtr TryGetWindowHandle()
        {
            return InstallerObject.GetMainWindowHandle();
        }

        /// <summary>
        /// statusType is cast to BuildProgressStatusType without a range check, so undefined values
        /// pass through unchanged.
        /// </summary>
        internal void OnBuildStatusChanged(uint currentTicks, uint totalTicks, String message, int statusType)
        {
            OnBuildProgressChanged(new BuildProgressEventArgs(
                currentTicks, totalTicks, message, (BuildProgressStatusType)statusType));
        }

        /// <summary>
        /// This method raises the BuildProgressChanged event.
        /// </summary>
        protected virtual void OnBuildProgressChanged(BuildProgressEventArgs e)
        {
            // The `as` cast gives null when no handler is registered, and then nothing is raised.
            BuildProgressEventHandler eventHandler = Events[EventBuildProgressChanged] as BuildProgressEventHandler;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        internal void RaiseBeforeBuild(CancelEventArgs e)
        {
            // Handlers can set e.Cancel, and the caller reads it after this returns.
            OnBeforeBuild(e);
        }

        /// <summary>
        /// This method raises the BeforeBuild event.
        /// </summary>
        protected virtual void OnBeforeBuild(CancelEventArgs e)
        {
            CancelEventHandler eventHandler = Events[EventBeforeBuild] as CancelEventHandler;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        internal void RaiseBuildCompleted()
        {
            // A new empty EventArgs is made for each AfterBuild raise.
            OnBuildCompleted(new EventArgs());
        }

        /// <summary>
        /// This method raises the AfterBuild event.
        /// </summary>
        protected virtual void OnBuildCompleted(EventArgs e)
        {
            MdfHelper.FireEvent(Events[EventAfterBuild] as EventHandler, this, e);
        }

        /// <summary>
        /// This method checks for any NULL entries added to the SelectedProducts list.
        /// </summary>
        private void OnProductSelectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Replace bring in new items. Remove, Move and Reset (raised by Clear)
            // are not checked.
            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Check for null
                foreach (ProductSelection sel in e.NewItems)
                {
                    if (sel == null)
                    {
                        // ObservableCollection raises CollectionChanged after the item is already
                        // in the list, so this runs with the null entry already stored.
                        Validator.ThrowIfNullArgument(sel, SelectedProductsProperty);
                    }
                }
            }
        }
        #endregion

        #region Save/Load

        /// <summary>
        /// <text>This method will save the installer object to the corresponding project file.</text>
        /// </summary>
        /// <param name="project">The project to save the installer object to.</param>
        /// <param name="objectToPreserve">The installer object to save.</param>
        /// <param name="firstNodeName">The first node in the XML configuration.</param>
        /// <param name="unknownSerializableObjects">Customize the XML format of SerializableObject and the sub-class which is not SerializableObject</param>
        /// <param name="writeCompletedCallback">Callback functions to run when XML conversion is done.</param>
        internal void Save(InstallerProjectFileReaderWriter project, Installer objectToPreserve, string firstNodeName,
            Dictionary<object, WriteXmlForUnknownTypeCallBack> unknownSerializableObjects = null,
            WriteXmlForUnknownTypeCallBack writeCompletedCallback = null)
        {
            // A caller-supplied dictionary is changed in place by the Add calls below.
            if (unknownSerializableObjects == null)
            {
                unknownSerializableObjects = new Dictionary<object, WriteXmlForUnknownTypeCallBack>();
            }
            // Iterate through all the properties to find out properties that `ProjectFileWriter` does not know how to write.
            // If found those object we will write via our custom functions.
            unknownSerializableObjects.Add(SelectedProducts, WriteSelectedProductsListToXml);
            // Keys are the live collection objects, so the writer matches the property values to
            // these callbacks by instance.
            unknownSerializableObjects.Add(UserInstaller.PropertyTable, UserInstaller.WritePropertyTableToXml);
            unknownSerializableObjects.Add(UserInstaller.UserFiles, UserInstaller.WriteUserFilesToXml);
            unknownSerializableObjects.Add(UserInstaller.RegistryEntries, UserInstaller.WriteRegistriesToXml);
            unknownSerializableObjects.Add(UserInstaller.MergeModules, UserInstaller.WriteMergeModulesToXml);
            unknownSerializableObjects.Add(UserInstaller.ApplicationsToRunOnTargetMachine, UserInstaller.WriteExistingProgramsToExecuteToXml);
            // Target directories are written after the main object, through the same underlying
            // XmlWriter. Changing this order changes the file layout that Load expects.
            MdfHelper.Save(project, objectToPreserve, firstNodeName, unknownSerializableObjects, writeCompletedCallback);
            InstallerObject.WriteTargetDirectoriesToXml(project.ProjectWriter.Writer);
        }

        internal static void Load(InstallerProjectFileReaderWriter project, Installer installerObject, string rootName, bool throwOnError)
        {
            // The flag is set before MdfHelper.Load so it is in effect while the nested objects
            // load.
            installerObject.Distribution._throwOnError = throwOnError;
            MdfHelper.Load(project, installerObject, rootName);
            // Mirrors Save: target directories are read after the main object has loaded.
            installerObject.LoadTargetDirectoriesToXml(project);
        }


        private void WriteSelectedProductsListToXml(XmlWriter writer, object sender, object propertyValue)
        {
            // Writes the whole current SelectedProducts list under the SelectedProducts node, and
            // ignores the callback arguments.
            ProjectFileWriter.WriteListToXml(writer, XmlNodeNameSelectedProducts, SelectedProducts);
        }

        /// <summary>
        /// Overrides SerializableObject's OnLoadObjectFromXml method to load settings from the XML file.
        /// </summary>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                // A missing or unreadable Id gives a new Guid, not Guid.Empty. Fields are assigned
                // directly here, so loading raises no PropertyChanged.
                _id = ProjectFileReader.GetGuidFromXmlNode(node, XmlNodeNameId, Guid.NewGuid());
                // A missing Version falls back to MdfHelper.DefaultVersion.
                _version = ProjectFileReader.GetVersionFromXmlNode(node, XmlNodeNameVersion, MdfHelper.DefaultVersion);

                // Load Build Output configurations
                ((ISerializableObject)_buildOutputConfiguration).LoadObjectFromXml(ProjectFileReader.SelectSingleNodeThatMatchesObjectProperty(node, XmlNodeNameBuildOutputSettings));

                // Load Installer UI configurations
                ((ISerializableObject)_uiConfiguration).LoadObjectFromXml(ProjectFileReader.SelectSingleNodeThatMatchesObjectProperty(node, XmlNodeNameInstallationUISettings));

                // Load Custom User Requirement configurations
                ((ISerializableObject)_launchCondition).LoadObjectFromXml(ProjectFileReader.SelectSingleNodeThatMatchesObjectProperty(node, XmlNodeNameLaunchCondition));

                // Load Others
                _scheduleReboot = ProjectFileReader.GetBoolean(node, XmlNodeNameScheduleReboot, false);
                _allowDirectorySelection = ProjectFileReader.GetBoolean(node, AllowDirectorySelectionProperty, true);

                // The empty list is the default when the SelectedProducts node is missing.
                IEnumerable<ProductSelection> productSelection = ProjectFileReader.GetSelectedProductsFromXmlReader(node, XmlNodeNameSelectedProducts, "ProductSelection", new List<ProductSelection>());
                foreach (var item in productSelection)
                {
                    // Items are appended to any existing selection, not swapped in for it. Each
                    // Add goes through the null check in OnProductSelectionCollectionChanged.
                    SelectedProducts.Add(item);
                }
                ((ISerializableObject)this.UserInstaller)?.LoadObjectFromXml(node);
            }
        }

        /// <summary>
        /// Overrides SerializableObject's OnWriteObjectToXml method and the default value will be written to the XML file.
        /// </summary>
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            // The writer argument is not used. Output goes through _tempProjectWriter, which must
            // be set before this runs, and CustomObjectWriteToXml is passed as the completion
            // callback.
            Save(_tempProjectWriter, InstallerObject, InstallerObject.XmlNodeName, null, CustomObjectWriteToXml);
        }

        /// <summary>
        /// Override existing serializer APIs to give customized output, used for custom object.
        /// </summary>
        internal void CustomObjectWriteToXml(XmlWriter writer, Object sender, Object propertyValue)
        {
            // With a null writer nothing is written.
            if (writer != null)
            {
                // The element name equals XmlNodeNameId ("Id"), which OnLoadObjectFromXml reads,
                // so the two must stay equal for the Id to load back. Reading Id here may first
                // generate a new Guid.
                writer.WriteElementString(IdProperty, Validator.GetGuidString(Id));
            }
        }
        #endregion
    }
}
