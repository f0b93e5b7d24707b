using System.ComponentModel;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using NationalInstruments.InstallerBuilder.Internal;
using System.Linq;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Represents an installer.
    /// </summary>
    public class Installer : SerializableObject
    {
        /// <summary>
        /// The root name is the type name, "Installer". The loader uses it for .iip files, and
        /// OnLoadStarted passes it to Distribution.Load even when the object is a Patch.
        /// </summary>
        internal static readonly string InstallerProjectRootName = typeof(Installer).Name;

        private const string XmlNodeNameId = "Id";
        private const string XmlNodeNameTargetDirectories = "TargetDirectories";

        #region Private Data Members

        private Distribution _distribution;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new installer.
        /// </summary> 
        public Installer() : this(Sequencer)
        {
        }

        /// <summary>
        /// The sequencer is kept in a static shared by all instances, not per object. The public
        /// constructor passes the current shared one back in, so constructing another Installer
        /// with a different sequencer switches it for every existing instance.
        /// </summary>
        internal Installer(NativeCallsSequencer sequencer)
        {
            Validator.ThrowIfNullArgument(sequencer, "sequencer");
            NativeCallsSequencer.SetSequencer(sequencer);
            // SetSequencer runs before the distribution is created, so the distribution is built
            // while the new sequencer is already current.
            _distribution = new Distribution(this);

            // Add Event Handlers
            Distribution.BeforeBuild += new CancelEventHandler(RaiseBeforeBuild);
            // Distribution events are relayed through the Raise methods, so subscribers get this
            // Installer as sender, never the distribution. Dispose removes the same five handlers
            // with new delegates, which works because delegates compare by target and method.
            Distribution.AfterBuild += new EventHandler(RaiseAfterBuild);
            Distribution.BuildProgressChanged += new BuildProgressEventHandler(RaiseBuildStatusChanged);
            Distribution.PropertyChanged += new PropertyChangedEventHandler(RaisePropertyChanged);
            Distribution.NewMessageGenerated += new NewMessageEventHandler(RaiseNewMessageGenerated);
        }

        #endregion

        #region Properties

        internal static NativeCallsSequencer Sequencer
        {
            get
            {
                return NativeCallsSequencer.Sequencer;
            }
        }

        internal Distribution Distribution
        {
            get
            {
                return _distribution;
            }
        }

        internal IList<TargetDirectoryInformation> TargetDirectories
        {
            get
            {
                return Distribution.UserInstaller.TargetDirectories;
            }
        }

        /// <summary> 
        /// Gets the selected products to install.
        /// </summary>   
        public virtual IList<ProductSelection> SelectedProducts
        {
            get
            {
                return _distribution.SelectedProducts;
            }
        }

        /// <summary>
        /// Gets or sets the installation UI settings.
        /// </summary> 
        /// <exception cref="ArgumentNullException">The value is null.</exception> 
        public InstallationUISettings InstallationUISettings
        {
            get
            {
                return Distribution.InstallationUISettings;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Distribution.InstallationUISettings = value;
            }
        }

        /// <summary> 
        /// Gets or sets the build output settings.
        /// </summary>  
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        public BuildOutputSettings BuildOutputSettings
        {
            get
            {
                return Distribution.BuildOutputSettings;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Distribution.BuildOutputSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets the installer launch condition.
        /// </summary>   
        /// <exception cref="ArgumentNullException">The value is null.</exception>  
        public InstallerLaunchCondition LaunchCondition
        {
            get
            {
                return Distribution.LaunchCondition;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                Distribution.LaunchCondition = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the installer will prompt a reboot when a reboot is required. 
        /// </summary>  
        public bool ScheduleReboot
        {
            get
            {
                return Distribution.ScheduleReboot;
            }

            set
            {
                Distribution.ScheduleReboot = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow the user to change directories for installing products selected for installation.
        /// </summary> 
        public bool AllowDirectorySelection
        {
            get
            {
                return Distribution.AllowDirectorySelection;
            }

            set
            {
                Distribution.AllowDirectorySelection = value;
            }

        }

        /// <summary>
        /// Gets or sets the unique identifier for the distribution.
        /// </summary>  
        /// <exception cref="ArgumentException">The value is an empty guid.</exception> 
        internal Guid Id
        {
            get
            {
                return Distribution.Id;
            }

            set
            {
                Validator.ThrowIfInvalidGuid(value, "value");
                Distribution.Id = value;
            }
        }

        /// <summary> 
        /// Gets or sets the bitness mode of the installer.
        /// </summary>  
        /// <exception cref="System.ComponentModel.InvalidEnumArgumentException">The value is not a valid enum value.</exception>
        public BitnessMode BitnessMode
        {
            get
            {
                return Distribution.UserInstaller.BitnessMode;
            }

            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(BitnessMode), "value");
                Distribution.UserInstaller.BitnessMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the default application directory where all the selected products are to be installed.
        /// </summary>
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        public InstallationPath ApplicationDirectory
        {
            get
            {
                return Distribution.UserInstaller.DefaultInstallationDirectory;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                Distribution.UserInstaller.DefaultInstallationDirectory = value;
            }
        }

        /// <summary>
        /// Gets or sets the product's upgrade code.
        /// </summary>  
        /// <exception cref="ArgumentException">The value is an empty guid.</exception>
        public Guid UpgradeCode
        {
            get
            {
                return Distribution.UserInstaller.UpgradeCode;
            }

            set
            {
                Validator.ThrowIfInvalidGuid(value, "value");

                Distribution.UserInstaller.UpgradeCode = value;
            }
        }

        /// <summary> 
        /// Gets the properties and corresponding values of the properties defined by this installer. 
        /// </summary>     
        public virtual Dictionary<string, string> PropertyTable
        {
            get
            {
                return Distribution.UserInstaller.PropertyTable;
            }
        }

        /// <summary> 
        /// Gets the list of files defined in this installer.
        /// </summary> 
        public virtual IList<FileEntry> Files
        {
            get
            {
                return Distribution.UserInstaller.UserFiles;
            }
        }

        /// <summary> 
        /// Gets the list of merge modules that will be installed along with this installer.
        /// </summary> 
        public virtual IList<MergeModule> MergeModules
        {
            get
            {
                return Distribution.UserInstaller.MergeModules;
            }
        }

        /// <summary> 
        /// Gets the list of declarative registry entries to be added while installing this installer.
        /// </summary> 
        public virtual IList<RegistryEntry> Registries
        {
            get
            {
                return Distribution.UserInstaller.RegistryEntries;
            }
        }

        /// <summary> 
        /// Gets the list of applications that will be run on the target machine while installing the installer.
        /// </summary> 
        public virtual IList<RunTargetMachineApplication> ApplicationsToRunOnTargetMachine
        {
            get
            {
                return Distribution.UserInstaller.ApplicationsToRunOnTargetMachine;
            }
        }

        /// <summary> 
        /// Gets or sets a configuration file using which the installation selection can be automated.
        /// </summary>  
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        /// <exception cref="ArgumentException">The file specified by the value is not found.</exception>                  
        [DefaultObject(typeof(MAXFileEntry), "Empty")]
        public MAXFileEntry MAXConfigurationFile
        {
            get
            {
                return Distribution.UserInstaller.MAXConfigurationFile;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // The file must exist when it is assigned, so a missing file fails here rather
                // than during a later build.
                Validator.ThrowIfFileNotFound(value.SourceFullPath, "value");

                Distribution.UserInstaller.MAXConfigurationFile = value;
            }
        }

        /// <summary>
        /// Gets or sets the version of the installer.
        /// </summary> 
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        public Version ProductVersion
        {
            get
            {
                return Distribution.UserInstaller.ProductVersion;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                Distribution.UserInstaller.ProductVersion = value;
            }
        }

        /// <summary> 
        /// Gets or sets the name of the company that creates this installer.
        /// </summary> 
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        /// <exception cref="ArgumentException">The value is an empty string.</exception>
        public string Publisher
        {
            get
            {
                return Distribution.UserInstaller.Publisher;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                Distribution.UserInstaller.Publisher = value;
            }
        }

        /// <summary> 
        /// Gets or sets the name of the installer.
        /// </summary> 
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        /// <exception cref="ArgumentException">The value is an empty string.</exception>
        public string ProductName
        {
            get
            {
                return Distribution.UserInstaller.ProductName;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                Distribution.UserInstaller.ProductName = value;
            }
        }

        /// <summary> 
        /// Gets or sets the name of the installer executable file.
        /// </summary> 
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        /// <exception cref="ArgumentException">The value is an empty string.</exception>
        public string InstallerExecutableName
        {
            get
            {
                return Distribution.UserInstaller.InstallerExecutableName;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");

                Distribution.UserInstaller.InstallerExecutableName = value;
            }
        }

        /// <summary>
        /// Gets or sets the file summary properties of this installer. 
        /// </summary>  
        /// <exception cref="ArgumentNullException">The value is null.</exception>                   
        public SummaryProperties InstallerFileSummary
        {
            get
            {
                return Distribution.UserInstaller.Summary;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Distribution.UserInstaller.Summary = value;
            }
        }

        /// <summary>
        /// Gets or sets the display entry for the installer in Windows Control Panel Programs and Features.
        /// </summary> 
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        public WindowsProgramsSettings WindowsProgramsSettings
        {
            get
            {
                return Distribution.UserInstaller.WindowsProgramsSettings;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Distribution.UserInstaller.WindowsProgramsSettings = value;
            }
        }

        /// <summary>
        /// Gets or sets the display settings for the dialog to choose unavailable products when the conflicting versions or later versions exist on the target machine.
        /// </summary> 
        /// <exception cref="ArgumentNullException">The value is null.</exception>
        [XmlIgnore]
        public UnavailableProductsDialogSettings UnavailableProductsDialogSettings
        {
            get
            {
                return Distribution.UnavailableProductsDialogSettings;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                if (Distribution.UnavailableProductsDialogSettings != value)
                {
                    Distribution.UnavailableProductsDialogSettings = value;
                }
            }
        }
        #endregion

        #region Public Events

        /// <summary> 
        /// Occurs before the installer is built.
        /// </summary> 
        public event CancelEventHandler BeforeBuild
        {
            add
            {
                lock (this)
                {
                    // Handlers live in this object's own Events list but under the distribution's
                    // key objects. The matching On methods read from the same keys, so add, remove
                    // and raise must all use the same key.
                    Events.AddHandler(Distribution.EventBeforeBuild, value);
                }
            }

            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(Distribution.EventBeforeBuild, value);
                }
            }
        }

        /// <summary> 
        /// Occurs after the installer is built.
        /// </summary> 
        public event EventHandler AfterBuild
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(Distribution.EventAfterBuild, value);
                }
            }

            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(Distribution.EventAfterBuild, value);
                }
            }
        }

        /// <summary> 
        /// Occurs when the build progress value changes.
        /// </summary> 
        public event BuildProgressEventHandler BuildProgressChanged
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(Distribution.EventBuildProgressChanged, value);
                }
            }

            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(Distribution.EventBuildProgressChanged, value);
                }
            }
        }

        /// <summary>
        /// Occurs when a new message is generated by the build process.
        /// </summary> 
        public event NewMessageEventHandler NewMessageGenerated
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(Distribution.EventNewMessageGenerated, value);
                }
            }

            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(Distribution.EventNewMessageGenerated, value);
                }
            }
        }

        #endregion

        #region Dispose
        /// <summary>
        /// Disposes the instance of the installer.
        /// </summary>
        /// <param name="disposing">
        /// True - to dispose managed as well as unmanaged resources,
        /// False - dispose only unmanaged resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Disposal runs only once. The flag is set by the base Dispose, which is called last.
            if (_disposed)
            {
                return;
            }

            // Handlers are unhooked only when disposing is true. A call with false leaves the
            // distribution subscribed to this object.
            if (disposing)
            {
                // Remove event handlers
                Distribution.BeforeBuild -= new CancelEventHandler(RaiseBeforeBuild);
                Distribution.AfterBuild -= new EventHandler(RaiseAfterBuild);
                Distribution.BuildProgressChanged -= new BuildProgressEventHandler(RaiseBuildStatusChanged);
                Distribution.PropertyChanged -= new PropertyChangedEventHandler(RaisePropertyChanged);
                Distribution.NewMessageGenerated -= new NewMessageEventHandler(RaiseNewMessageGenerated);

                // After this line, every member that goes through Distribution gets null,
                // including the event accessors and the build methods.
                _distribution = null;
            }

            // Call base-class version.
            base.Dispose(disposing);
        }
        #endregion 

        #region Methods

        /// <summary> 
        /// Creates the installer.
        /// </summary>
        /// <exception cref="BuildFailedException">Build Failed.</exception>  
        public void Build()
        {
            Distribution.Build();
        }

        /// <summary> 
        /// Creates the installer and returns the output of the build.
        /// </summary>
        /// <param name="buildOutput">The output of the build.</param> 
        /// <exception cref="BuildFailedException">Build Failed.</exception>  
        public void Build(out IBuildOutput buildOutput)
        {
            Distribution.Build(out buildOutput);
        }

        /// <summary> 
        /// Creates the installer using the specified communication settings.
        /// </summary>
        /// <param name="debugLogFile">The debug log file.</param>   
        /// <param name="enableLogging">True, to enable logging. False, to disable logging.</param> 
        /// <param name="language">The language of the installer.</param>  
        /// <exception cref="ArgumentNullException">The <paramref name="debugLogFile"/> is null.</exception> 
        /// <exception cref="InvalidEnumArgumentException">The <paramref name="language"/> is not a valid enum value.</exception>
        /// <exception cref="BuildFailedException">Build Failed.</exception> 
        public void Build(string debugLogFile, bool enableLogging, Language language)
        {
            Validator.ThrowIfNullArgument(debugLogFile, "debugLogFile");
            // The log path is checked before the build starts, so a path that cannot be created
            // fails here instead of partway through.
            Validator.ThrowIfFileNotCreatable(debugLogFile);
            // Only defined Language values pass this check, including Default.
            Validator.ThrowIfInvalidEnum(language, typeof(Language), "langauge");

            Distribution.Build(debugLogFile, enableLogging, language);
        }

        /// <summary> 
        /// Creates the installer using the specified communication settings and returns the output of the build.
        /// </summary>
        /// <param name="buildOutput">The output of the build.</param>  
        /// <param name="debugLogFile">The debug log file.</param>  
        /// <param name="enableLogging">True, to enable logging. False, to disable logging.</param> 
        /// <param name="language">The language of the installer.</param> 
        /// <exception cref="ArgumentNullException">The <paramref name="debugLogFile"/> is null.</exception>
        /// <exception cref="InvalidEnumArgumentException">The <paramref name="language"/> is not a valid enum value.</exception>    
        /// <exception cref="BuildFailedException">Build Failed.</exception> 
        public void Build(out IBuildOutput buildOutput, string debugLogFile, bool enableLogging, Language language)
        {
            Validator.ThrowIfNullArgument(debugLogFile, "debugLogFile");
            // Same checks as the three-argument Build, applied before the build output is
            // produced.
            Validator.ThrowIfFileNotCreatable(debugLogFile);
            Validator.ThrowIfInvalidEnum(language, typeof(Language), "langauge");

            Distribution.Build(debugLogFile, enableLogging, language, out buildOutput);
        }

        /// <summary>
        /// Gets the size of the installer.
        /// </summary>    
        public uint GetMediaCostForNIProducts()
        {
            return Distribution.GetMediaCostForNIProducts();
        }
        #endregion

        #region From Base types

        private void RaiseNewMessageGenerated(object sender, NewMessageEventArgs args)
        {
            OnNewMessageGenerated(sender, args);
        }

        /// <summary>
        /// Raises the NewMessageGenerated event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The event data.</param>
        protected void OnNewMessageGenerated(object sender, NewMessageEventArgs args)
        {
            // The incoming sender is dropped, so subscribers always receive this Installer as
            // sender.
            NewMessageEventHandler handler = Events[Distribution.EventNewMessageGenerated] as NewMessageEventHandler;

            if (handler != null)
            {
                handler(this, args);
            }
        }

        internal void RaiseBuildStatusChanged(object sender, BuildProgressEventArgs e)
        {
            OnBuildProgressChanged(e);
        }

        /// <summary>
        /// Raises the BuildProgressChanged event.
        /// </summary>
        /// <param name="e">The event data.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks> 
        protected virtual void OnBuildProgressChanged(BuildProgressEventArgs e)
        {
            // Handlers come from the key shared with the BuildProgressChanged accessors. When
            // nothing is subscribed, the event is ignored.
            BuildProgressEventHandler handler = Events[Distribution.EventBuildProgressChanged] as BuildProgressEventHandler;

            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The distribution's PropertyChanged is raised again through the base class, with this
            // object as sender.
            OnPropertyChanged(e);
        }

        internal void RaiseBeforeBuild(object sender, CancelEventArgs e)
        {
            OnBeforeBuild(e);
        }

        /// <summary>
        /// Raises the BeforeBuild event.
        /// </summary>
        /// <param name="e">The event data.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks>
        protected virtual void OnBeforeBuild(CancelEventArgs e)
        {
            CancelEventHandler handler = Events[Distribution.EventBeforeBuild] as CancelEventHandler;

            if (handler != null)
            {
                // Handlers can set e.Cancel. The same args object goes back to the distribution,
                // which raised it.
                handler(this, e);
            }
        }

        internal void RaiseAfterBuild(object sender, EventArgs e)
        {
            OnAfterBuild(e);
        }

        /// <summary>
        /// Raises the AfterBuild event.
        /// </summary>
        /// <param name="e">The event data.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks>
        protected virtual void OnAfterBuild(EventArgs e)
        {
            // The handler comes from the same key that the AfterBuild accessors use.
            MdfHelper.FireEvent(Events[Distribution.EventAfterBuild] as EventHandler, this, e);
        }

        /// <summary>Called during writing an object to an XML stream.</summary> 
        /// <param name="writer">The XML writer.</param> 
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            Distribution.WriteObjectToXml(writer);
        }

        /// <summary>Gets the project RootNode Name which corresponds to the project.</summary> 
        internal virtual string GetProjectRootNodeName()
        {
            return InstallerProjectRootName;
        }

        /// <summary>Called during loading an object from an XML node.</summary>        
        /// <param name="node">The XML node from which to load the XML data.</param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            Distribution.LoadObjectFromXml(node);
        }

        internal void InitializeMergeModulesLoadInformation()
        {
            NativeCallsSequencer.CacheMergeModulesInfo(this);
        }

        internal void WriteTargetDirectoriesToXml(XmlWriter xmlWriter)
        {
            ProjectFileWriter.WriteListToXml(xmlWriter,
                                                        XmlNodeNameTargetDirectories,
                                                        TargetDirectories);
        }

        internal void LoadTargetDirectoriesToXml(InstallerProjectFileReaderWriter project)
        {
            // The XPath must match the list node written by WriteTargetDirectoriesToXml
            // (XmlNodeNameTargetDirectories) and the element type name. Renaming either side
            // without the other leaves the list empty on load.
            System.Collections.IList targetDirectories = ProjectFileReader.GetObjectList(project.ProjectReader.ProjectNode,
                                                                                                "TargetDirectories/TargetDirectoryInformation",
                                                                                                typeof(TargetDirectoryInformation),
                                                                                                ProjectFileReader.GetTargetDirectoryFromXml);
            // The loaded entries go into the existing TargetDirectories list.
            MdfHelper.AddToList(TargetDirectories as System.Collections.IList, targetDirectories, typeof(TargetDirectoryInformation));
        }

        internal void GetProgressBarInfo(out UInt32 currentTicks, 
                                               out UInt32 totalTicks, 
                                               out string message)
        {
            Sequencer.GetProgressBarInfo(out currentTicks, out totalTicks, out message);
        }

        internal void AbortBuild()
        {
            Distribution.AbortBuild();
        }

        internal virtual string GetXmlRootName()
        {
            return GetType().Name;
        }
        #endregion

        #region IMdfInstaller

        // Returns as-needed buildLocation
        internal virtual string GetBuildLocation()
        {
            return BuildOutputSettings.BuildDirectoryInternal;
        }

        internal virtual void BuildStageMdfInitialized()
        {
            // Nothing to do
        }

        internal virtual void BuildStageDeveloperOptionsConfigured()
        {
            // Nothing to do
        }      

        internal virtual BuildMode GetBuildMode()
        {
            return BuildOutputSettings.BuildMode;
        }

        // Returns as-needed language
        internal virtual Language GetLanguage(Language language)
        {
            // Language.Default becomes MdfHelper.DefaultLanguage. Any other setting is returned
            // unchanged.
            if (this.InstallationUISettings.Language == Language.Default)
            {
                return MdfHelper.DefaultLanguage;
            }

            return this.InstallationUISettings.Language;
        }

        internal unsafe UIntPtr GetMainWindowHandle()
        {
            return GetWindowHandle();
        }

        protected virtual unsafe UIntPtr GetWindowHandle()
        {
            // Stays UIntPtr.Zero when neither a WPF main window nor an open Windows Forms form
            // provides a handle.
            UIntPtr mainWindow = new UIntPtr();
            
            // First case is WPF
            try
            {
                // With no WPF application, Current is null and this throws. Any exception is
                // swallowed so that the Windows Forms case still runs.
                var helper = new System.Windows.Interop.WindowInteropHelper(System.Windows.Application.Current.MainWindow);
                // ToPointer needs the unsafe context. A window without a handle yet gives zero,
                // which also falls through to the Windows Forms case.
                mainWindow = new UIntPtr(helper.Handle.ToPointer());
            }
            catch
            {
            }
            
            // Second case is WInforms
            if(mainWindow == UIntPtr.Zero)
            {
                try
                {
                    // OpenForms[0] throws when no form is open. The exception is swallowed, so the
                    // result stays zero.
                    mainWindow = new UIntPtr(System.Windows.Forms.Application.OpenForms[0].Handle.ToPointer());
                }
                catch 
                {
                }
            }

            return mainWindow;
        }
        #endregion
        #region Exposed Distribution methods.

        /// <summary> 
        /// Gets the predicted maximum dependency tree.
        /// </summary>
        /// <remarks>
        /// The returned IEnumerable contains all known maximum dependency for first level products.
        /// </remarks>

        public IList<IProductFlavor> GetMaxDependencyProducts()
        {
            // Uses the MAXConfigurationFile currently set on this installer.
            return Sequencer.GetMaxDependencyProducts(MAXConfigurationFile, true);
        }

        #endregion
    }
}
