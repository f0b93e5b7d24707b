using System.Xml;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Specifies values to be displayed in the Windows Add or Remove Programs (ARP) list.
    /// </summary>
    public class WindowsProgramsSettings : SerializableObject
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of WindowsProgramsSettings.
        /// </summary>
        public WindowsProgramsSettings()
        { }

        #endregion

        #region Fields

        /// <summary>
        /// Every field starts as "", meaning not set; the setters keep them non-null.
        /// </summary>
        private string _arpHelpLink = "";

        private string _arpContactInformation = "";

        private string _arpProductUpdateInformationUrl = "";

        /// <summary>
        /// Field names differ from the public names (this backs SupportUrl, _arpHelpLink backs
        /// HelpUrl). Only the property names are notified and persisted.
        /// </summary>
        private string _suppoertUrl= "";

        private string _supportPhone = "";

        private string _comments = "";
        
        #endregion

        #region Properties


        /// <summary>
        /// Gets/Sets contact information values of the publisher to be displayed in Windows Add or Remove Programs (ARP).
        /// </summary>
        /// <value>Contact information values of the publisher to be displayed in Windows Add or Remove Programs (ARP).</value>
        public string PublisherContact
        {
            get
            {
                return _arpContactInformation;
            }
            set
            {
                // Null is rejected, but an empty string is allowed and clears the value; every
                // setter in this class does the same.
                Validator.ThrowIfNullArgument(value, "value");
                if (_arpContactInformation != value)
                {
                    _arpContactInformation = value;
                    // Notification is sent only when the text actually changes.
                    OnPropertyChanged(PublisherContactProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the URL for Help and Technical Support.
        /// </summary>
        /// <value>URL for help and technical support.</value>
        public string HelpUrl
        {
            get
            {
                return _arpHelpLink;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_arpHelpLink != value)
                {
                    _arpHelpLink = value;
                    OnPropertyChanged(HelpUrlProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the URL for Product support.
        /// </summary>
        public string SupportUrl
        {
            get
            {
                return _suppoertUrl;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_suppoertUrl != value)
                {
                    _suppoertUrl = value;
                    OnPropertyChanged(SupportUrlProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the phone number for Product support.
        /// </summary>
        public string SupportPhone
        {
            get
            {
                return _supportPhone;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_supportPhone != value)
                {
                    _supportPhone = value;
                    OnPropertyChanged(SupportPhoneProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the URL for Product Updates.
        /// </summary>
        /// <value>URL for Product Updates.</value>
        public string ProductUpdatesUrl
        {
            get
            {
                return _arpProductUpdateInformationUrl;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_arpProductUpdateInformationUrl != value)
                {
                    _arpProductUpdateInformationUrl = value;
                    OnPropertyChanged(ProductUpdatesUrlProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the text comments values of the publisher to be displayed in Windows Add or Remove Programs (ARP).
        /// </summary>
        /// <value>text comments values of the publisher to be displayed in Windows Add or Remove Programs (ARP).</value>
        public string Comments
        {
            get
            {
                return _comments;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_comments != value)
                {
                    _comments = value;
                    OnPropertyChanged(CommentsProperty);
                }
            }
        }

        /// <summary>
        /// Element name in the project file that load and save both rely on; renaming it orphans
        /// the settings in existing projects.
        /// </summary>
        internal override string XmlNodeName { get { return "WindowsProgramsSettings"; } }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Loads the XML node for this WindowsProgramsSettings object.
        /// </summary>
        /// <param name="node">The <see cref="System.Xml.XmlNode"/> object representing the node in the installer project XML file.</param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            // Populates this instance through its setters, so null checks and change notifications
            // run during load.
            ProjectFileReader.GetARPSettings(node, XmlNodeName, this);
        }

        /// <summary>
        /// Writes the XML node for this WindowsProgramsSettings object.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> object that the settings are written to.</param>
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            // Properties are written from this runtime type, so renaming a public property changes
            // the persisted name.
            ProjectFileWriter.WriteObjectPropertiesToXML(writer, GetType(), this);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Passed to OnPropertyChanged; each must match its property name exactly for bound views
        /// to refresh.
        /// </summary>
        private const string PublisherContactProperty = "PublisherContact";
        private const string HelpUrlProperty = "HelpUrl";
        private const string SupportUrlProperty = "SupportUrl";
        private const string SupportPhoneProperty = "SupportPhone";
        private const string ProductUpdatesUrlProperty = "ProductUpdatesUrl";
        private const string CommentsProperty = "Comments";
        #endregion
    }

}
