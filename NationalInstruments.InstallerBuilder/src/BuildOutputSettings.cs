using System.Xml;
using NationalInstruments.InstallerBuilder.Internal;
using NationalInstruments.InstallerBuilder.Resources;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// This class contains build settings for the installer.
    /// </summary>
    public class BuildOutputSettings : SerializableObject
    {
        #region Constructors
        /// <summary>
        /// Initializes an instance of the <see cref="BuildOutputSettings"/> class.
        /// </summary>
        public BuildOutputSettings()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="BuildOutputSettings"/> class.
        /// </summary>
        public BuildOutputSettings(string buildDirectory, BuildMode buildMode, string volumeLabel, int mediaSpanSizeInMegaByes)
        {
            // The span size is stored as given, with no range check. Fields are assigned directly,
            // so constructing raises no property change notifications.
            Validator.ThrowIfNullArgument(buildDirectory, "buildDirectory");
            Validator.ThrowIfEmptyString(buildDirectory, "buildDirectory");

            Validator.ThrowIfNullArgument(volumeLabel, "volumeLabel");
            Validator.ThrowIfEmptyString(volumeLabel, "volumeLabel");

            Validator.ThrowIfInvalidEnum(buildMode, typeof(BuildMode), "buildMode");

            _buildDirectory = buildDirectory;
            _buildMode = buildMode;
            _volumeLabel = volumeLabel;
            _mediaSpanningSize = mediaSpanSizeInMegaByes;
        }
        #endregion
 
        #region Public Properties

        /// <summary>
        /// Specifies the mode in which the intaller runs with respect to product monikers.
        /// </summary>
        public BuildMode BuildMode
        {
            get
            {
                return _buildMode;
            }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(BuildMode), "value");
                // Notification is raised only on an actual change; assigning the current value
                // does nothing.
                if (_buildMode != value)
                {
                    _buildMode = value;
                    OnPropertyChanged(BuildModeProperty);
                }
            }
        }

        /// <summary>
        /// When building, built output will be saved to this directory path only.
        /// </summary>
        public string BuildDirectory
        {
            get
            {
                return _buildDirectory;
            }
            set
            {
                // Only null is rejected. An empty string is accepted and makes
                // BuildDirectoryInternal fall back to a default build directory.
                Validator.ThrowIfNullArgument(value, "value");
                if (_buildDirectory != value)
                {
                    _buildDirectory = value;
                    OnPropertyChanged(BuildDirectoryProperty);
                }
            }
        }

        // If build directory is empty then temp build directory will return bulid directory without asserting.
        internal string BuildDirectoryInternal
        {
            get
            {
                // The default path is computed once and cached in _tempBuildDirectory, so repeated
                // reads with no directory set return the same location. A non-empty BuildDirectory
                // set later takes precedence over the cached value.
                if (string.IsNullOrEmpty(_buildDirectory))
                {
                    if (string.IsNullOrWhiteSpace(_tempBuildDirectory))
                    {
                        _tempBuildDirectory = MdfHelper.GetDefaultBuildDirectoryPath();
                    }
                    
                    return _tempBuildDirectory;
                }
                return _buildDirectory;
            }
        }

        /// <summary>
        /// The volume label of each media disk built by the builder.
        /// </summary>
        public string VolumeLabel
        {
            get
            {
                return _volumeLabel;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_volumeLabel != value)
                {
                    _volumeLabel = value;
                    OnPropertyChanged(VolumeLabelProperty);
                }
            }
        }

        /// <summary>
        /// In the case of multiple medias, specifies the size of each media.
        /// </summary>
        public int MediaSpanSizeInMegaBytes
        {
            get 
            { 
                return _mediaSpanningSize; 
            }
            set 
            { 
                if (_mediaSpanningSize != value)
                {
                    _mediaSpanningSize = value;
                    OnPropertyChanged(MediaSpanSizeInMegaBytesProperty);
                }
            }
        }
        #endregion

        #region Private Members
        private const int DefaultMediaSpanningSize = 0; // 0 means unspanned.
        private BuildMode _buildMode = BuildMode.MetaInstallerWithPatchSupport;
        private int _mediaSpanningSize;
        private string _buildDirectory;
        internal string _tempBuildDirectory;
        /// <summary>
        /// The default label is read from the resource table, so it follows the UI culture current
        /// when the object is created.
        /// </summary>
        private string _volumeLabel = Resource.ResourceManager.GetString("VolumeLabel");
        #endregion

        #region XML Serialization
        /// <summary>
        /// These strings are the names passed to OnPropertyChanged, and each equals the public
        /// property it reports.
        /// </summary>
        private const string MediaSpanSizeInMegaBytesProperty = "MediaSpanSizeInMegaBytes";
        private const string BuildDirectoryProperty = "BuildDirectory";
        private const string BuildModeProperty = "BuildMode";
        private const string VolumeLabelProperty = "VolumeLabel";
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            ProjectFileWriter.WriteObjectPropertiesToXML(writer, GetType(), this);
        } 
        #endregion
    }
}
