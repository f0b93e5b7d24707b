using NationalInstruments.InstallerBuilder.Internal;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace NationalInstruments.InstallerBuilder
{
    /// <summary>
    /// Specifies the product that must be installed for this Patch
    /// to install. Use when more than one product uses the same
    /// Update or Patch.
    /// </summary>
    /// <seealso cref="Patch"/>
    public class RequiredProductForPatch : SerializableObject
    {
        internal const string UpgradeCodeProperty = "UpgradeCode";
        private const string MessageProperty = "Message";
        internal const string ProductNameProperty = "ProductName";
        internal const string VersionProperty = "Version";
        internal const string LanguageProperty = "Language";
        internal const string ActionOnErrorProperty = "ActionOnError";
        internal const string IsUseVersionProperty = "IsUseVersion";
        internal const string IsRequiresSpecificProductProperty = "IsRequiresSpecificProduct";
        internal const string IsUseVersionOfRequiredProductProperty = "IsUseVersionOfRequiredProduct";
        internal static readonly RequiredProductForPatch None = new RequiredProductForPatch();
        /// <summary>
        /// Leaves the upgrade code empty and the message and product name null. These stay that way
        /// until set or loaded from XML.
        /// </summary>
        internal RequiredProductForPatch()
        {
          // Allow creating an empty product for XML 
        }

        /// <summary>
        /// Message and product name are rejected when null, and an empty message is also rejected.
        /// Version stays 0.0.0 and all flags are false.
        /// </summary>
        public RequiredProductForPatch(Guid upgradeCode, string productName, Language language = Language.Unknown,  string message = DefaultProductNotFoundMessage, MissingRequiredProductAction actionOnError = MissingRequiredProductAction.ShowError)
        {
            Validator.ThrowIfInvalidGuid(upgradeCode, "upgradeCode");
            Validator.ThrowIfNullArgument(productName, "productName");
            Validator.ThrowIfInvalidEnum(language, typeof(Language), "language");
            Validator.ThrowIfNullArgument(message, "message");
            Validator.ThrowIfEmptyString(message, "message");
            Validator.ThrowIfInvalidEnum(actionOnError, typeof(MissingRequiredProductAction), "actionOnError");

            _upgradeCode = upgradeCode;
            _productName = productName;
            _language = language;
            _message = message;
            _actionOnError = actionOnError;
        }

        private Guid _upgradeCode = Guid.Empty;
        private string _message;
        private string _productName;
        /// <summary>
        /// The constructed default is 0.0.0, while loading from XML defaults to 0.0. System.Version
        /// treats these as unequal because the build component is 0 in one and -1 in the other.
        /// </summary>
        private Version _version = new Version(0, 0, 0);
        private Language _language;
        private MissingRequiredProductAction _actionOnError = MissingRequiredProductAction.ShowError;
        private bool _isUseVersion;
        private bool _isRequiresSpecificProduct;
        private bool _isVersionOfRequiredProduct;
        /// <summary>
        /// Must be a const because it serves as the default value of an optional constructor
        /// parameter.
        /// </summary>
        private const string DefaultProductNotFoundMessage = "Required product not found.";

        private const string XmlNodeNameIsRequiresSpecificProduct = "IsRequiresSpecificProduct";
        private const string XmlNodeNameIsUseVersion = "IsUseVersion";
        private const string XmlNodeNameUpgradeCode = "UpgradeCode";
        private const string XmlNodeNameProductName = "ProductName";
        private const string XmlNodeNameLanguage = "Language";
        private const string XmlNodeNameActionOnError = "ActionOnError";
        private const string XmlNodeNameVersion = "Version";

        /// <summary>
        /// Gets or sets a value indicating whether the required product
        /// is a specific product.
        /// </summary>
        public bool IsRequiresSpecificProduct
        {
            get
            {
                return _isRequiresSpecificProduct;
            }

            set
            {
                if (_isRequiresSpecificProduct != value)
                {
                    _isRequiresSpecificProduct = value;
                    OnPropertyChanged(IsRequiresSpecificProductProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the version of the
        /// required product is used.
        /// </summary>
        [XmlIgnore]
        public bool IsUseVersionOfRequiredProduct
        {
            get
            {
                return _isVersionOfRequiredProduct;
            }

            set
            {
                if (_isVersionOfRequiredProduct != value)
                {
                    _isVersionOfRequiredProduct = value;
                    OnPropertyChanged(IsUseVersionOfRequiredProductProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the UpgradeCode of the required product.
        /// </summary>
        public Guid UpgradeCode
        {
            get
            {
                return _upgradeCode;
            }

            set
            {
                Validator.ThrowIfInvalidGuid(value, "value");
                if (_upgradeCode != value)
                {
                    _upgradeCode = value;
                    OnPropertyChanged(UpgradeCodeProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the message that displays when the required product is missing.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                Validator.ThrowIfEmptyString(value, "value");
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged(MessageProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of the required product.
        /// </summary>
        public string ProductName
        {
            get
            {
                return _productName;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_productName != value)
                {
                    _productName = value;
                    OnPropertyChanged(ProductNameProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating a Version is required.
        /// </summary>
        public bool IsUseVersion
        {
            get
            {
                return _isUseVersion;
            }

            set
            {
                if (_isUseVersion != value)
                {
                    _isUseVersion = value;
                    OnPropertyChanged(IsUseVersionProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the version of the required product to install this Patch.
        /// </summary>
        [DefaultObject(typeof(Version), "Empty")]
        public Version Version
        {
            get
            {
                return _version;
            }

            set
            {
                if (_version != value)
                {
                    _version = value;
                    OnPropertyChanged(VersionProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the language of the required product.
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
                    OnPropertyChanged(LanguageProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the behavior when the required product is missing.
        /// </summary>
        public MissingRequiredProductAction ActionOnError
        {
            get
            {
                return _actionOnError;
            }

            set
            {
                Validator.ThrowIfInvalidEnum(value, typeof(MissingRequiredProductAction), "value");
                if (_actionOnError != value)
                {
                    _actionOnError = value;
                    OnPropertyChanged(ActionOnErrorProperty);
                }
            }
        }

        /// <summary>
        /// This method is part of the XmlSerializable contract.
        /// It is for internal use only and is subject to change.
        /// </summary>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            // A null node leaves every value unchanged.
            if (node != null)
            {
                // Fields are written directly, so the setter checks do not apply. An empty upgrade
                // code, an empty product name and Language.Unknown are all accepted from XML.
                // IsUseVersionOfRequiredProduct is not read here and keeps its current value.
                _message = ProjectFileReader.GetInnerText(node, MessageProperty, _message);
                _isRequiresSpecificProduct = ProjectFileReader.GetBoolean(node, XmlNodeNameIsRequiresSpecificProduct, false);
                _isUseVersion = ProjectFileReader.GetBoolean(node, XmlNodeNameIsUseVersion, false);
                _upgradeCode = ProjectFileReader.GetGuidFromXmlNode(node, XmlNodeNameUpgradeCode, Guid.Empty);
                _productName = ProjectFileReader.GetInnerText(node, XmlNodeNameProductName, string.Empty);
                _language = (Language)ProjectFileReader.GetEnumValue(node, XmlNodeNameLanguage, typeof(Language), Language.Unknown);
                _version = ProjectFileReader.GetVersionFromXmlNode(node, XmlNodeNameVersion, new Version());
                _actionOnError = (MissingRequiredProductAction)ProjectFileReader.GetEnumValue(node, XmlNodeNameActionOnError, typeof(MissingRequiredProductAction), MissingRequiredProductAction.ShowError);
            }
        }

        /// <summary>
        /// This method is part of the XmlSerializable contract.
        /// It is for internal use only and is subject to change.
        /// </summary>
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            // GetType() is used so that the properties of a derived type are written as well.
            ProjectFileWriter.WriteObjectPropertiesToXML(writer, this.GetType(), this, null);
        }
    }
}
