using System;
using System.IO;
using System.Xml;
using NationalInstruments.InstallerBuilder.Internal;
using System.ComponentModel;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Provides the management of the MAX installer build environment.
    /// </summary>
    public class InstallerProjectFileReaderWriter
    {
        private string _projectFile;
        /// <summary>
        /// The key objects belong to each instance, so handlers subscribed on one reader/writer
        /// never fire for another.
        /// </summary>
        private object EventWriteComplete = new object();
        private object EventReadComplete = new object();

        private EventHandlerList _events = new EventHandlerList();
        internal const string RootNodeName = "InstallerBuilderProject";
        private ProjectFileWriter _writer;
        private ProjectFileReader _reader;
        private Installer _installer;
        private bool _isPatch;
        private string _buildOutputConfigFileReader;

        #region Constructors

        /// <summary>
        /// Initializes an instance of the InstallerProjectFileReaderWriter class.
        /// </summary>
        protected InstallerProjectFileReaderWriter()
        {
        }

        /// <summary>
        /// Initializes an instance of the InstallerProjectFileReaderWriter class. 
        /// </summary>
        /// <param name="projectFile">The path of the installer project file.</param>  
        /// <exception cref="ArgumentNullException">The <paramref name="projectFile"/> is null.</exception> 
        /// <exception cref="ArgumentException">The specified file is an empty string.</exception>  
        public InstallerProjectFileReaderWriter(string projectFile)
        {
            Validator.ThrowIfNullArgument(projectFile, "projectFile");
            Validator.ThrowIfEmptyString(projectFile, "projectFile");

            _projectFile = projectFile;
            // Patch detection runs once here, from the extension and the config reader path. It
            // does not change if either is altered later.
            _isPatch = GetIsPatch();
        }

        /// <summary>
        /// Initializes an instance of the InstallerProjectFileReaderWriter class. 
        /// </summary>
        /// <param name="projectFile">The path of the installer project file.</param>  
        /// <param name="buildOutputConfigFileReader">The path of the build output config file reader to be used for reading build output information from.</param>  
        /// <exception cref="ArgumentNullException">The <paramref name="projectFile"/> is null.</exception> 
        /// <exception cref="ArgumentNullException">The <paramref name="buildOutputConfigFileReader"/> is null.</exception>
        /// <exception cref="ArgumentException">The specified <paramref name="projectFile"/> is an empty string.</exception>  
        /// <exception cref="ArgumentException">The specified <paramref name="buildOutputConfigFileReader"/> is an empty string.</exception>  
        public InstallerProjectFileReaderWriter(string projectFile, string buildOutputConfigFileReader)
        {
            Validator.ThrowIfNullArgument(projectFile, "projectFile");
            Validator.ThrowIfEmptyString(projectFile, "projectFile");
            Validator.ThrowIfNullArgument(buildOutputConfigFileReader, "buildOutputConfigFileReader");
            Validator.ThrowIfEmptyString(buildOutputConfigFileReader, "buildOutputConfigFileReader");

            // Do not Validate the existence of BuildOutputConfigReaderFile as this will need 
            // a default install to be existing on the Machine. 

            _projectFile = projectFile;
            _buildOutputConfigFileReader = buildOutputConfigFileReader;
            // _buildOutputConfigFileReader is assigned before GetIsPatch, which reads it. Swapping
            // these two lines changes the result for .iip files.
            _isPatch = GetIsPatch();
        }
        #endregion

        #region Properties

        internal EventHandlerList Events
        {
            get { return _events; }
        }

        internal Installer Installer
        {
            get { return _installer; }
            private set 
            {
                if (_installer != value)
                {
                    _installer = value;
                }        
            }
        }

        /// <summary>
        /// Gets the installer project project file.
        /// </summary>
        public string ProjectFile
        {
            get { return _projectFile; }
            private set
            {
                if (_projectFile != value)
                {
                    _projectFile = value;
                }
            }

        }

        internal ProjectFileWriter ProjectWriter
        {
            get
            {
                return _writer;
            }
        }

        internal bool IsPatchProject
        {
            get
            {
                return _isPatch;
            }
        }

        internal ProjectFileReader ProjectReader
        {
            get
            {
                return _reader;
            }
        }

        /// <summary>
        /// Determines what will be the Xml root node for the project.
        /// </summary>
        virtual protected string ProjectNodeName
        {
            get
            {
                return RootNodeName;
            }
        }
        #endregion

        #region Public Events

        /// <summary>
        /// The event Fires when complete installer object is written out to the project file during calls to Save(Installer) methods.
        /// </summary>
        public event EventHandler WriteComplete
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(EventWriteComplete, value);
                }
            }

            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(EventWriteComplete, value);
                }
            }
        }

        /// <summary>
        /// Fires the WriteComplete event.
        /// </summary>
        /// <remarks>
        /// This method should only be called by the code that controls the save operations on the Project file
        /// </remarks>
        private void RaiseOnWriteComplete()
        {
            OnWriteComplete(this, new EventArgs());
        }

        /// <summary>
        /// Raises the WriteComplete event.
        /// </summary>
        /// <param name="sender">The source object for this event.</param>
        /// <param name="args">The event data.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks> 
        protected virtual void OnWriteComplete(object sender, EventArgs args)
        {
            EventHandler handler =
                Events[EventWriteComplete] as EventHandler;

            if (handler != null)
            {
                handler(sender, args);
            }
        }

        /// <summary>
        /// The event Fires when the installer object is created reading from the Project file for all the Load(...) calls.
        /// </summary>
        public event EventHandler ReadComplete
        {
            add
            {
                lock (this)
                {
                    Events.AddHandler(EventReadComplete, value);
                }
            }

            remove
            {
                lock (this)
                {
                    Events.RemoveHandler(EventReadComplete, value);
                }
            }
        }

        /// <summary>
        /// Fires the ReadComplete event.
        /// </summary>
        /// <remarks>
        /// This method should only be called by the code that builds the installer object after reading the Project file
        /// </remarks>
        private void RaiseOnReadComplete()
        {
            OnReadComplete(this, new EventArgs());
        }

        /// <summary>
        /// Raises the ReadComplete Event.
        /// </summary>
        /// <param name="sender">The source of this event.</param>
        /// <param name="args">The event data.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks> 
        protected virtual void OnReadComplete(object sender, EventArgs args)
        {
            EventHandler handler =
                Events[EventReadComplete] as EventHandler;

            if (handler != null)
            {
                handler(sender, args);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Saves the content of installer object to an installer project file.
        /// </summary>
        /// <param name="installer">The installer object to save</param>
        /// <remarks>
        /// This method overwrites all content of the project file with the content from the installer object.
        /// </remarks>
        internal virtual void Save(Installer installer)
        {
            // FileMode.Create truncates an existing file first, so a failure while writing leaves
            // a partial project file.
            using (FileStream setupProjectFile = new FileStream(ProjectFile, FileMode.Create))
            {
                // The writer must exist before the hooks run, because OnAfterInstallerObjectSaved
                // flushes through ProjectWriter.
                _writer = new ProjectFileWriter(setupProjectFile);

                // This hook receives the Installer property, not the installer argument that is
                // written below.
                OnBeforeProjectSave(ProjectWriter.Writer, Installer);
                
                // Save the Project file from the installer object.
                installer.Distribution._tempProjectWriter = this;
                // The distribution's _tempProjectWriter is set to this object just before writing
                // and is not reset afterwards.
                installer.WriteObjectToXml(ProjectWriter.Writer);                

                // The order is fixed: the root start element, then the installer content, then the
                // end element and flush. Overrides must keep the start and end paired.
                OnAfterInstallerObjectSaved(ProjectWriter.Writer, installer);

                // The writer is closed and dropped, so ProjectWriter is null outside Save.
                _writer.Writer.Close();
                _writer = null;
            }
        }

        /// <summary>
        /// Raises the BeforeInstallerObjectSaved event.
        /// </summary>
        /// <param name="xmlWriter">The write to add the root node to.</param>
        /// <param name="installer">The installer object that will be written to the file.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks>
        protected virtual void OnBeforeProjectSave(XmlWriter xmlWriter, Installer installer)
        {
            // This writes the RootNodeName constant, not the virtual ProjectNodeName, so
            // overriding ProjectNodeName does not change the saved root.
            xmlWriter.WriteStartElement(RootNodeName);
        }

        /// <summary>
        /// Raises the AfterProjectSaved event.
        /// </summary>
        /// <param name="xmlWriter">The xml writer.</param>
        /// <param name="installer">The installer object that was saved to the file.</param>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks>
        protected virtual void OnAfterInstallerObjectSaved(XmlWriter xmlWriter, Installer installer)
        {
            // WriteComplete fires before the root element is closed and the writer flushed, so
            // handlers do not see the finished file.
            RaiseOnWriteComplete();

            ProjectFileWriter.WriteEndElement(xmlWriter);        
            ProjectWriter.Writer.Flush();
        }

        private bool GetIsPatch()
        {
            // The match is a case-sensitive suffix test, not an extension check. "a.ipp" gives
            // true; "a.iip" gives false without a config path and true with one; "a.IPP" gives
            // false.
            if (ProjectFile.EndsWith("ipp"))
            {
                return true;
            }
            else if (ProjectFile.EndsWith("iip"))
            {
                if (!String.IsNullOrWhiteSpace(_buildOutputConfigFileReader))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Creates an installer object instance corresponding to the installer build project file.
        /// </summary>   
        internal void Load(bool throwOnError)
        {
            // A missing project file throws before any stream is opened.
            Validator.ThrowIfFileNotFound(ProjectFile);

            using (StreamReader projectFile = new StreamReader(ProjectFile))
            {
                // Load the project content into XmlDocument and create corresponding Installer object.
                XmlDocument xmlDoc = new XmlDocument();

                // Load the xml document.
                xmlDoc.Load(projectFile);

                // Without a config path, .iip loads a plain Installer and .ipp loads a Patch. With
                // a config path, .iip loads a Patch filled from the build output config. Any other
                // combination loads nothing and leaves Installer as it was.
                if (String.IsNullOrWhiteSpace(_buildOutputConfigFileReader))
                {
                    if (ProjectFile.EndsWith("iip"))
                    {
                        // The reader's root name follows the project type: the Installer root
                        // here, the Patch root for .ipp.
                        _reader = new ProjectFileReader(xmlDoc, Installer.InstallerProjectRootName);
                        Installer = new Installer();

                        // Set the installer property of base type to the newly minted installer object.
                        OnLoadStarted(throwOnError);
                    }
                    else if (ProjectFile.EndsWith("ipp"))
                    {
                        _reader = new ProjectFileReader(xmlDoc, Patch.PatchProjectRootName);
                        Patch patch = new Patch();
                        Installer = patch;

                        // Set the installer property of base type to the newly minted installer object.
                        OnLoadStarted(throwOnError);
                    }
                }
                else
                {
                    if (ProjectFile.EndsWith("iip"))
                    {
                        // Cache the NI Products for IP patching.
                        NativeCallsSequencer.Sequencer.CacheNIProducts();

                        // NI products are cached before the patch is created and loaded.
                        _reader = new ProjectFileReader(xmlDoc, Installer.InstallerProjectRootName);
                        Patch patch = new Patch();
                        Installer = patch;

                        // Set the installer property of base type to the newly minted installer object.
                        OnLoadStarted(throwOnError);

                        // Update the UserInstaller's ProductList by reading information in to it.
                        var buildOutputConfigReader = new BuildOutputConfigFileReader(patch.Id, _buildOutputConfigFileReader);
                        // This runs after OnLoadStarted, so patch.Id is the id just read from the
                        // project file.
                        MdfHelper.UpdatePatch(patch, buildOutputConfigReader);

                        // Need to disucover if the target installer has correct properties or has any properties at all in MSI.
                        patch.ValidateTargetInstallerProperties();
                    }                    
                }
                // The reader is dropped after loading, so ProjectReader is only non-null during
                // Load.
                _reader = null;
            }
        }

        /// <summary>
        /// Raises the LoadStarted event.
        /// </summary>
        /// <remarks>
        /// Must Call the base class version of this method when overriding this method in a derived class.
        /// </remarks>
        protected virtual void OnLoadStarted(bool throwOnError)
        {
            // The flag is stored on the distribution before Distribution.Load, which receives it
            // again as an argument.
            Installer.Distribution._throwOnError = throwOnError;
            // The Installer root name is passed even for Patch projects. ReadComplete fires only
            // if this call returns without throwing.
            Distribution.Load(this, Installer, Installer.InstallerProjectRootName, Installer.Distribution._throwOnError);

            // Fire the ReadComplete event
            RaiseOnReadComplete();
        }

        #endregion
    }
}
