using System.Xml;
using NationalInstruments.InstallerBuilder.Internal;
using NationalInstruments.InstallerBuilder.Resources;
using System.IO;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Specifies UI related information in <see cref="InstallerProject"/>.
    /// </summary>
    public class InstallationUISettings : SerializableObject
    {
        #region Static Public Methods
        /// <summary>
        /// The XML element name is taken from the type name, so it follows a class rename.
        /// </summary>
        internal static readonly string XMLNodeNameUISettings = typeof(InstallationUISettings).Name;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallationUISettings"/> class for serialization.
        /// </summary>
        public InstallationUISettings()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Specifies the language of the installer user interface. If a language resource DLL is not loaded to your project using <see cref="AdvancedSettings.AddLanguageResource(Language, FileEntry, bool)"/>, Installer Builder uses the English language resource.
        /// </summary>
        public Language Language
        {
            get
            {
                return _language;
            }
            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(Language), "value");
                if (_language != value)
                {
                    _language = value;
                    OnPropertyChanged(XmlNodeNameLanguage);
                }
            }
        }

        internal DirectoryDialogSettings DirectoryDialog
        {
            get
            {
                return _directoryDialog;
            }
            set
            {
                // Null is rejected, so the instance created at field initialisation can only be
                // replaced, never removed.
                Validator.ThrowIfNullArgument(value, "value");
                if (_directoryDialog != value)
                {
                    _directoryDialog = value;
                    OnPropertyChanged(DirectoryDialogProperty);
                }
            }
        }

        /// <summary>
        /// The text that appears for a customer in the welcome dialog in the installer UI. If not set, the installer will use default text. It is important to note that the value of this property should be set in a UTF-8 encoding system if it uses translated text from another language.
        /// </summary>
        public string WelcomeDialogText
        {
            get
            {
                return _welcomeDialogText;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // Empty text is rejected here, although loading from XML leaves these texts empty
                // when their nodes are missing.
                Validator.ThrowIfEmptyString(value, "value");
                if (_welcomeDialogText != value)
                {
                    _welcomeDialogText = value;
                    OnPropertyChanged(XmlNodeNameWelcomeDialogText);
                }
            }
        }

        /// <summary>
        /// The title that appears for a customer in the welcome dialog in the installer UI. If not set, the installer will use the default title.
        /// </summary>
        /// <remarks>The title and text are dependent on the definition of the installer. So, for example, if you are defining a Maintenance installer, you might want to use the <see cref="WelcomeDialogTitle"/> and <see cref="WelcomeDialogText"/> to indicate what the maintenance installer would be doing.</remarks>
        public string WelcomeDialogTitle
        {
            get
            {
                return _welcomeDialogTitle;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_welcomeDialogTitle != value)
                {
                    _welcomeDialogTitle = value;
                    OnPropertyChanged(XmlNodeNameWelcomeDialogTitle);
                }
            }
        }

        /// <summary>
        /// The text that appears for a customer in the directory selection dialog in the installer UI.
        /// </summary>
        /// <remarks>
        /// This property can't be customized if the directory selection for the custom build uses a tree format or if <see cref="DirectoryDialogSettings.OsSpecialFolder"/> is set. The text will be displayed parametrically as: "&lt;SingleDirectoryDialogText&lt; &lt;Product Install Directory&gt;." For example, if SingleDirectoryDialogText = "Install directory for ", the text will be "Install Directory for [Product Install Directory named custom based on moniker]."
        /// </remarks>
        public string SingleDirectoryDialogText
        {
            get
            {
                return _singleDirectoryDialogText;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_singleDirectoryDialogText != value)
                {
                    _singleDirectoryDialogText = value;
                    OnPropertyChanged(XmlNodeNameSingleDirectoryDialogText);
                }
            }
        }

        /// <summary>
        /// The path to an optional ReadMe file. If not set, the installer doesn't show the ReadMe page. Note that the installer converts the file to RTF for the ReadMe page.
        /// </summary>
        public string ReadMeFile
        {
            get
            {
                return _readMeFile;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // A blank value is ignored and the current path is kept, so this setter cannot
                // clear the ReadMe file. Only a non-blank path is checked for existence and
                // stored.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Validator.ThrowIfFileNotFound(value, "value");
                    if (_readMeFile != value)
                    {
                        _readMeFile = value;
                        OnPropertyChanged(XmlNodeNameReadMeFile);
                    }
                }
            }
        }

        /// <summary>
        /// The path to an optional license file.
        /// </summary>
        /// <remarks>
        /// If not set, the installer uses the license from the license server.
        /// </remarks>
        public string LicenseFile
        {
            get
            {
                return _licenseFile;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // This follows the same rule as ReadMeFile: a blank value leaves the current
                // license path in place, and a non-blank path must exist.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Validator.ThrowIfFileNotFound(value, "value");
                    if (_licenseFile != value)
                    {
                        _licenseFile = value;
                        OnPropertyChanged(XmlNodeNameLicenseFile);
                    }
                }
            }
        }

        /// <summary>
        /// Specifies the path to an image to display in the banner in the top-right corner of several UI dialogs.
        /// </summary>
        /// <remarks>The default size for an image is 49 x 49. </remarks>
        public string BannerImagePath
        {
            get
            {
                return _bannerImagePath;
            }
            set
            {
                // Unlike ReadMeFile, null or blank is accepted and stored, which clears the image.
                // Only a non-blank path must exist and be an image.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Validator.ThrowIfFileNotFound(value, "value");
                    Validator.ThrowIfNotImage(value);
                }
                if (_bannerImagePath != value)
                {
                    _bannerImagePath = value;
                    OnPropertyChanged(BannerImageProperty);
                }
            }
        }

        /// <summary>
        /// Specifies the path to an image to display on the background of the welcome dialog UI.
        /// </summary>
        /// <remarks>The default size for an image is 163 x 312. </remarks>
        public string BackgroundImagePath
        {
            get
            {
                return _welcomeScreenImagePath;
            }
            set
            {
                // This follows the same rule as BannerImagePath: blank clears the path, and
                // non-blank must be an existing image.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    Validator.ThrowIfFileNotFound(value, "value");
                    Validator.ThrowIfNotImage(value);
                }
                if (_welcomeScreenImagePath != value)
                {
                    _welcomeScreenImagePath = value;
                    OnPropertyChanged(BackgroundImagePathProperty);
                }
            }
        }

        /// <summary>
        /// Specifies whether to display the feature tree selection dialog if no packages in your project are sub-features.
        /// </summary>
        /// <remarks>
        /// By default, this property is set to False. Set the <see cref="EnableFeatureTreeDialog"/> property to True if, even though you do not have any sub-features, you want to display the Custom Setup dialog.
        /// </remarks>
        public bool EnableFeatureTreeDialog
        {
            get 
            { 
                return _enableFeatureTreeDialog;
            }
            set
            {
                if (_enableFeatureTreeDialog != value)
                {
                    _enableFeatureTreeDialog = value;
                    OnPropertyChanged(EnableFeatureTreeDialogProperty);
                }
            }
        }
        #endregion

        #region Private Members
        private string _bannerImagePath;
        private string _welcomeScreenImagePath;
        private bool _enableFeatureTreeDialog;
        private const string EnableFeatureTreeDialogProperty = "EnableFeatureTreeDialog";
        /// <summary>
        /// MdfHelper.DefaultLanguage is used here and in OnLoadObjectFromXml, so a new object and a
        /// project without a Language node agree.
        /// </summary>
        private Language _language = MdfHelper.DefaultLanguage;
        private DirectoryDialogSettings _directoryDialog = new DirectoryDialogSettings();
        private const string LanguageProperty = "Language";
        private const string DirectoryDialogProperty = "DirectoryDialog";
        private const string MediaPromptLabelProperty = "MediaPromptLabel";
        /// <summary>
        /// These defaults are static readonly, so they are read once, in the UI culture current
        /// when the type is first used.
        /// </summary>
        private static readonly string DefaultWelcomeDialogText = Resource.ResourceManager.GetString("WelcomeDialogText");
        private string _welcomeDialogText = DefaultWelcomeDialogText;
        private static readonly string DefaultWelcomeDialogTitle = Resource.ResourceManager.GetString("WelcomeDialogTitle");
        private string _welcomeDialogTitle = DefaultWelcomeDialogTitle;
        private static readonly string DefaultSingleDirectoryDialogText = Resource.ResourceManager.GetString("SingleDirectoryDialogText");
        private string _singleDirectoryDialogText = DefaultSingleDirectoryDialogText;
        private const string ReadMeFileProperty = "ReadMeFile";
        private string _readMeFile = "";
        private const string SingleDirectoryDialogTextProperty = "SingleDirectoryDialogText";
        private const string WelcomeDialogTextProperty = "WelcomeDialogText";
        private const string WelcomeDialogTitleProperty = "WelcomeDialogTitle";
        internal const string BannerImageProperty = "BannerImagePath";
        internal const string BackgroundImagePathProperty = "BackgroundImagePath";
        private const string LicenseFileProperty = "LicenseFile";
        private string _licenseFile = "";
        #endregion

        #region XML Serialization
        private const string XmlNodeNameLanguage = "Language";
        private const string XmlNodeNameWelcomeDialogText = "WelcomeDialogText";
        private const string XmlNodeNameWelcomeDialogTitle = "WelcomeDialogTitle";
        private const string XmlNodeNameSingleDirectoryDialogText = "SingleDirectoryDialogText";
        private const string XmlNodeNameReadMeFile = "ReadMeFile";
        private const string XmlNodeNameLicenseFile = "LicenseFile";
        private const string XmlNodeNameMediaPromptLabel = "MediaPromptLabel";
        private const string XmlNodeNameBannerImage = "BannerImagePath";
        private const string XmlNodeNameWelcomeImage = "BackgroundImagePath";
        private const string XmlNodeNameEnableFeatureTreeDialog = "EnableFeatureTreeDialog";

        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            // A null node leaves every field unchanged.
            if (node != null)
            {
                // Here Xml is kind of special, we don't use ProjectFileReader.SetObjectPropertiesFromXML directly,
                // in some cases the property mapping element could not find property names.
                _welcomeDialogText = ProjectFileReader.GetInnerText(node, XmlNodeNameWelcomeDialogText, "");
                // Fields are assigned directly, so loading raises no change notifications and
                // skips the setters' checks. A missing text node yields an empty string, and file
                // and image paths are not checked for existence. DirectoryDialog is not read and
                // keeps its current value.
                _welcomeDialogTitle = ProjectFileReader.GetInnerText(node, XmlNodeNameWelcomeDialogTitle, "");
                _singleDirectoryDialogText = ProjectFileReader.GetInnerText(node, XmlNodeNameSingleDirectoryDialogText, "");
                _readMeFile = ProjectFileReader.GetPropertyString(node, XmlNodeNameReadMeFile, "");
                _licenseFile = ProjectFileReader.GetPropertyString(node, XmlNodeNameLicenseFile, "");
                _language = (Language)ProjectFileReader.GetEnumValue(node, XmlNodeNameLanguage, typeof(Language), MdfHelper.DefaultLanguage);
                _bannerImagePath = ProjectFileReader.GetPropertyString(node, XmlNodeNameBannerImage, "");
                _welcomeScreenImagePath = ProjectFileReader.GetPropertyString(node, XmlNodeNameWelcomeImage, "");
                _enableFeatureTreeDialog = ProjectFileReader.GetBoolean(node, XmlNodeNameEnableFeatureTreeDialog, false);
            }
        }

        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            ProjectFileWriter.WriteObjectPropertiesToXML(writer, GetType(), this);
        }
        #endregion

    }
}
