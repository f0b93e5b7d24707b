namespace NationalInstruments.InstallerBuilder
{
    using System.Xml;

    using NationalInstruments.InstallerBuilder.Internal;

    /// <summary>
    /// This class specifies how a shortcut should be created for a file on the target.
    /// </summary>
    public class FileShortcutAttribute : SerializableObject
    {
        // These are the default values of the FileShortcutAttributes object.
        private string _shortcutName;
        /// <summary>
        /// After the internal constructor, _shortcutName and _commandLineArguments stay null until
        /// they are set or loaded.
        /// </summary>
        private ApplicationLaunchStyle _runStyle = ApplicationLaunchStyle.Normal;
        private string _commandLineArguments;
        private string _topLevelSystemDirectory = "";
        private string _programGroup = "";
        private string _shortcutDescription = "";
        /// <summary>
        /// "." is used only by the parameterless constructor. The public constructor defaults to
        /// "", and loading without a WorkingDirectory element also writes "".
        /// </summary>
        private string _workingDirectory = ".";

        /// <summary>
        /// These names double as the XML element names used when loading.
        /// </summary>
        internal const string NameProperty = "Name";
        internal const string WorkingDirectoryProperty = "WorkingDirectory";
        internal const string ProgramGroupProperty = "ProgramGroup";
        internal const string TopLevelSystemDirectoryProperty = "TopLevelSystemDirectory";
        internal const string CommandLineArgumentsProperty = "CommandLineArguments";
        internal const string DescriptionProperty = "Description";
        internal const string ApplicationLaunchStyleProperty = "ApplicationLaunchStyle";

        private const string XmlNodeNameName = NameProperty;
        private const string XmlNodeNameWorkingDirectory = WorkingDirectoryProperty;
        private const string XmlNodeNameProgramGroup = ProgramGroupProperty;
        private const string XmlNodeNameTopLevelSystemDirectory = TopLevelSystemDirectoryProperty;
        private const string XmlNodeNameCommandLineArguments = CommandLineArgumentsProperty;
        private const string XmlNodeNameDescription = DescriptionProperty;
        private const string XmlNodeNameApplicationLaunchStyle = ApplicationLaunchStyleProperty;

        /// <summary>
        /// Initializes a new instance of the FileShortcutAttribute class.
        /// </summary>
        internal FileShortcutAttribute()
        {
        }

        /// <summary>
        /// Initializes a new instance of the FileShortcutAttribute class with specific attributes.
        /// </summary>
        /// <param name="shortcutName">Specifies the name of the this instance.</param>
        /// <param name="applicationLaunchStyle">Specifies how to launch the application this shortcut is pointing to.</param>
        /// <param name="commandLineArguments">Specifies the command line arguments to launch the application.</param>
        /// <param name="workingDirectory">Specifies the directory to make the current directory when the shortcut is invoked.</param>
        /// <param name="programGroup">Specifies the directory that contains the shortcut.</param>
        /// <param name="topLevelSystemDirectory">Specifies what top level system directory hold this program group.</param>
        /// <param name="shortcutDescription">Specifies the description that a user visible.</param>
        public FileShortcutAttribute(string shortcutName, ApplicationLaunchStyle applicationLaunchStyle, string commandLineArguments = "", string workingDirectory = "", string programGroup = "", string topLevelSystemDirectory = "", string shortcutDescription = "")
        {
            // Name is the only string that must be non-empty; the other string arguments may be
            // empty but not null.
            Validator.ThrowIfNullArgument(shortcutName,"shortcutName");
            Validator.ThrowIfEmptyString(shortcutName, "shortcutName");
            // Rejects values outside the defined members of ApplicationLaunchStyle.
            Validator.ThrowIfInvalidEnum(applicationLaunchStyle, typeof(ApplicationLaunchStyle), "applicationLaunchStyle");
            Validator.ThrowIfNullArgument(commandLineArguments, "commandLineArguments");
            Validator.ThrowIfNullArgument(workingDirectory, "workingDirectory");
            Validator.ThrowIfNullArgument(programGroup, "programGroup");
            Validator.ThrowIfNullArgument(topLevelSystemDirectory, "topLevelSystemDirectory");
            Validator.ThrowIfNullArgument(shortcutDescription, "shortcutDescription");

            _shortcutName = shortcutName;
            _commandLineArguments = commandLineArguments;
            _topLevelSystemDirectory = topLevelSystemDirectory;
            _programGroup = programGroup;
            _shortcutDescription = shortcutDescription;
            _workingDirectory = workingDirectory;
            _runStyle = applicationLaunchStyle;
        }

        /// <summary>
        /// Gets or sets the name of the shortcut as it appears under the <see cref="FileShortcutAttribute.ProgramGroup" /> property path.
        /// </summary>
        public string Name
        {
            get
            {
                return _shortcutName;
            }
            set
            {
                // Empty is rejected here as well as in the constructor, so a loaded or assigned
                // name is never empty.
                Validator.ThrowIfNullArgument(value,"value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_shortcutName != value)
                {
                    _shortcutName = value;
                    OnPropertyChanged(NameProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets any command-line arguments that should be used when launching the file the shortcut points to.
        /// </summary>
        public string CommandLineArguments
        {
            get
            {
                return _commandLineArguments;
            }
            set
            {
                Validator.ThrowIfNullArgument(value,"value");
                // An empty string is allowed and means no arguments.
                if (_commandLineArguments != value)
                {
                    _commandLineArguments = value;
                    OnPropertyChanged(CommandLineArgumentsProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets how the application launches.
        /// </summary>
        public ApplicationLaunchStyle ApplicationLaunchStyle
        {
            get
            {
                return _runStyle;
            }
            set
            {
                Validator.ThrowIfInvalidEnum(value,typeof(ApplicationLaunchStyle),"value");

                if (_runStyle != value)
                {
                    _runStyle = value;
                    OnPropertyChanged(ApplicationLaunchStyleProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the absolute path of the working directory.
        /// </summary>
        public string WorkingDirectory
        {
            get
            {
                return _workingDirectory;
            }
            set
            {
                // Only null is rejected; no path format check is made.
                Validator.ThrowIfNullArgument(value,"value");

                if (_workingDirectory != value)
                {
                    _workingDirectory = value;
                    OnPropertyChanged(WorkingDirectoryProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the containing subdirectory of the Program Menu Group into which the installation shell creates the shortcuts.
        /// </summary>
        public string ProgramGroup
        {
            get
            {
                return _programGroup;
            }
            set
            {
                Validator.ThrowIfNullArgument(value,"value");

                if (_programGroup != value)
                {
                    _programGroup = value;
                    OnPropertyChanged(ProgramGroupProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the top-level system directory in which to place the program group.
        /// </summary>
        /// <remarks>
        /// <para>
        /// A sample top level system directory is "[ProgramMenu]". For systemwide installations, this is all users'
        /// Start»Programs menu, and for user-specific installations, this is the current user's
        /// Start»Programs menu. The value always ends with a directory separator.
        /// </para>
        /// <para>
        /// An empty string indicates the 
        /// shortcut will be placed in the start menu directly.
        /// </para>
        /// </remarks>
        public string TopLevelSystemDirectory
        {
            get
            {
                return _topLevelSystemDirectory;
            }
            set
            {
                // Only null is rejected; no separator or format check is made here.
                Validator.ThrowIfNullArgument(value,"value");

                if (_topLevelSystemDirectory != value)
                {
                    _topLevelSystemDirectory = value;
                    OnPropertyChanged(TopLevelSystemDirectoryProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the shortcut.
        /// </summary>
        public string Description
        {
            get
            {
                return _shortcutDescription;
            }
            set
            {
                Validator.ThrowIfNullArgument(value,"value");

                if (_shortcutDescription != value)
                {
                    _shortcutDescription = value;
                    OnPropertyChanged(DescriptionProperty);
                }
            }
        }

        /// <summary>
        /// Perform any additional object loading not handled by LoadObjectFromXml.
        /// </summary>
        /// <param name="node">Root node of the install properties object in the project XML.</param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                // Name is loaded first, and its setter throws on an empty or missing value, so a
                // failed load leaves all later properties unchanged.
                Name = ProjectFileReader.GetPropertyString(node, XmlNodeNameName, "");
                // Each missing element overwrites the current value with "", so loading is not a
                // partial merge.
                WorkingDirectory = ProjectFileReader.GetPropertyString(node, XmlNodeNameWorkingDirectory, "");
                ProgramGroup = ProjectFileReader.GetPropertyString(node, XmlNodeNameProgramGroup, "");
                TopLevelSystemDirectory = ProjectFileReader.GetPropertyString(node, XmlNodeNameTopLevelSystemDirectory,"");
                CommandLineArguments = ProjectFileReader.GetPropertyString(node, XmlNodeNameCommandLineArguments, "");
                Description = ProjectFileReader.GetPropertyString(node, XmlNodeNameDescription, "");
                // The setter revalidates the value, so an undefined launch style in the file makes
                // the load throw.
                ApplicationLaunchStyle = (ApplicationLaunchStyle)ProjectFileReader.GetEnumValue(node, XmlNodeNameApplicationLaunchStyle, typeof(ApplicationLaunchStyle), ApplicationLaunchStyle.Normal);
            }
        }
    }
}
