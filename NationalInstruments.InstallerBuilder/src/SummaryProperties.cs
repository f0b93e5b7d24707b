using System.Xml;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Provides a container for the summary information properties for a Microsoft Windows Installer (.msi) file. 
    /// </summary>
    public class SummaryProperties : SerializableObject
    {
        #region Fields
        /// <summary>
        /// Passed to OnPropertyChanged, so each must equal its property's name for bindings to
        /// update.
        /// </summary>
        private const string TitleProperty = "Title";
        private const string SubjectProperty = "Subject";
        private const string KeywordsProperty = "Keywords";
        private const string ApplicationNameProperty = "ApplicationName";
        private const string AuthorProperty = "Author";
        private const string SecurityProperty = "Security";
        private const string CommentsProperty = "Comments";

        #region Default Values
        /// <summary>
        /// Every string starts as "" rather than null, and the setters reject null, so readers
        /// never need a null check. Empty is a valid value.
        /// </summary>
        private string _title = "";
        private string _subject = "";
        private string _applicationName = "";
        private string _keywords = "";
        private string _comments = "";
        private string _author = "";
        /// <summary>
        /// Parameterless construction leaves this at the enum's zero value, while the parameterised
        /// constructor defaults to NoRestriction.
        /// </summary>
        private SummarySecurity _security;

        #endregion

        private ObjectPersistanceValiditor _validObject = ObjectPersistanceValiditor.Default;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of SummaryProperties.
        /// </summary>
        public SummaryProperties()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryProperties"/> class with the specified information to be stored  in the specified Microsoft Windows Installer file.
        /// </summary>
        /// <param name="title">The short description of the type of .msi file (for example, "Setup Database").</param>
        /// <param name="subject">The subject of the .msi file (for example, "Windows Installer Database").</param>
        /// <param name="applicationName">The application or product that the .msi file is intended to install or modify (for example, "Windows Installer").</param>
        /// <param name="keywords">Keywords that can be used to locate the .msi file in a file search.</param>
        /// <param name="comments">Comments associated with the .msi file.</param>
        /// <param name="authorName">The name of the person or company that authored the .msi file.</param>
        /// <param name="security">The security level of the database. This determines whether the database should be opened as read-only.</param>
        public SummaryProperties(string title, string subject, string applicationName = "", string keywords = "", string comments = "", string authorName = "", SummarySecurity security = SummarySecurity.NoRestriction)
        {
            // Every string is checked for null before any field is set, so a bad argument leaves
            // the object at its defaults.
            Validator.ThrowIfNullArgument(title, "title");
            Validator.ThrowIfNullArgument(subject, "subject");
            Validator.ThrowIfNullArgument(applicationName, "applicationName");
            Validator.ThrowIfNullArgument(keywords, "keywords");
            Validator.ThrowIfNullArgument(comments, "comments");
            Validator.ThrowIfNullArgument(authorName, "authorName");
            // Rejects numeric values that are not defined members of SummarySecurity, such as a
            // cast integer.
            Validator.ThrowIfInvalidEnum(security, typeof(SummarySecurity), "security");

            _title = title;
            _subject = subject;
            _applicationName = applicationName;
            _keywords = keywords;
            _comments = comments;
            _author = authorName;
            _security = security;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets/Sets a short description of the type of .msi file (for example, "Setup Database").
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                // Null is rejected but "" is accepted; each setter below follows the same rule.
                Validator.ThrowIfNullArgument(value, "value");
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged(TitleProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the subject of the .msi file (for example, "Windows Installer Database").
        /// </summary>
        public string Subject
        {
            get
            {
                return _subject;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_subject != value)
                {
                    _subject = value;
                    OnPropertyChanged(SubjectProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets keywords that can be used to locate the .msi file in a file search.
        /// </summary>
        public string Keywords
        {
            get
            {
                return _keywords;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_keywords != value)
                {
                    _keywords = value;
                    OnPropertyChanged(KeywordsProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets comments associated with the .msi file.
        /// </summary>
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
        /// Gets/Sets the name of the person or company that authored the .msi file.
        /// </summary>
        public string Author
        {
            get
            {
                return _author;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_author != value)
                {
                    _author = value;
                    OnPropertyChanged(AuthorProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the application or product that the .msi file is intended to install or modify (for example, "Windows Installer").
        /// </summary>
        public string ApplicationName
        {
            get
            {
                return _applicationName;
            }
            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_applicationName != value)
                {
                    _applicationName = value;
                    OnPropertyChanged(ApplicationNameProperty);
                }
            }
        }

        /// <summary>
        /// Gets/Sets the security level of the database. This determines whether the database should be opened as read-only.
        /// </summary>
        public SummarySecurity Security
        {
            get
            {
                return _security;
            }
            set
            {
                // Unlike the string setters, this checks that the value is a defined enum member,
                // not merely non-null.
                Validator.ThrowIfInvalidEnum(value, typeof(SummarySecurity), "value");
                if (_security != value)
                {
                    _security = value;
                    OnPropertyChanged(SecurityProperty);
                }
            }
        }

        /// <summary>
        /// Element name in the project file. Loading looks it up under this name, so changing it
        /// stops existing projects from reading their summary.
        /// </summary>
        internal override string XmlNodeName { get { return "InstallerFileSummary"; } }
        #endregion

        #region Internal Functions
        /// <summary>
        /// Loads the XML node for this SummaryProperties object.
        /// </summary>
        /// <param name="node">The <see cref="System.Xml.XmlNode"/> object representing the node in the installer project XML file.</param>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            // Fills this instance in place through its setters, so the null checks and change
            // notifications apply during loading.
            ProjectFileReader.GetSummaryProperties(node, XmlNodeName, this);
        }

        /// <summary>
        /// Writes the XML node for this SummaryProperties object.
        /// </summary>
        /// <param name="writer">The <see cref="System.Xml.XmlWriter"/> object that the summary properties are written to.</param>
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            // Serialisation works from this runtime type, so the public property names become the
            // persisted names.
            ProjectFileWriter.WriteObjectPropertiesToXML(writer, GetType(), this);
        }
        #endregion
    }
}
