namespace NationalInstruments.InstallerBuilder
{
    using NationalInstruments.InstallerBuilder.Internal;
    using System;
    using System.Xml;

    /// <summary>
    /// Defines an installer that upgrades an existing installation of your
    /// product, which can be a full installer or update installer.
    /// </summary>
    /// <seealso cref="BuildSettingsBag.Installer"/>
    public class Patch : Installer
    {
        /// <summary>
        /// The project root element name is the class name, so renaming this class changes which
        /// root element GetProjectRootNodeName reports.
        /// </summary>
        internal static readonly string PatchProjectRootName = typeof(Patch).Name;
        internal const string TargetInstallerBuildDirectoryProperty = "TargetInstallerBuildDirectory";
        internal const string TargetInstallerUpgradeCodeProperty = "TargetInstallerUpgradeCode";
        internal const string TargetInstallerVersionProperty = "TargetInstallerVersion";
        internal const string TargetInstallerProductNameProperty = "TargetInstallerProductName";
        internal const string MinimumVersionProperty = "TargetInstallerMinimumVersionToValidate";
        internal const string MaximumVersionProperty = "TargetInstallerMaximumVersionToValidate";
        internal const string RequiredProductProperty = "RequiredProduct";

        /// <summary>
        /// The XML element names are spelled the same as the change-notification names above, but
        /// the two sets are used separately, so a rename must be made in both.
        /// </summary>
        private const string XmlTargetInstallerBuildOutputDirectory = "TargetInstallerBuildDirectory";
        private const string XmlTargetInstallerUpgradeCode = "TargetInstallerUpgradeCode";
        private const string XmlTargetInstallerVersion = "TargetInstallerVersion";
        private const string XmlTargetInstallerProductName = "TargetInstallerProductName";

        private string _targetInstallerBuildDirectory = string.Empty;
        private Guid _targetInstallerUpgradeCode;
        private Version _targetInstallerVersion;
        private string _targetInstallerProductName;
        private Version _minVersion = MdfHelper.EmptyVersion;
        private Version _maxVersion = MdfHelper.EmptyVersion;
        private RequiredProductForPatch _requiredProduct = new RequiredProductForPatch();

        /// <summary>
        /// Gets the version of the installer you are upgrading
        /// with this Patch.
        /// </summary>
        public Version TargetInstallerVersion
        {
            get
            {
                return _targetInstallerVersion;
            }

            internal set
            {
                if (_targetInstallerVersion != value)
                {
                    _targetInstallerVersion = value;
                    OnPropertyChanged(TargetInstallerVersionProperty);
                    // Setting the target version collapses the validated range to that single
                    // version. When the range is already a single version, the fields are written
                    // directly. Going through the setters would fail there, because raising the
                    // minimum above the equal maximum is rejected. This branch also raises no
                    // minimum or maximum change notification.
                    if (TargetInstallerMinimumVersionToValidate != TargetInstallerMaximumVersionToValidate)
                    {
                        if (value > TargetInstallerMaximumVersionToValidate)
                        {
                            TargetInstallerMaximumVersionToValidate = value;
                            TargetInstallerMinimumVersionToValidate = value;
                        }
                        else
                        {
                            TargetInstallerMinimumVersionToValidate = value;
                            TargetInstallerMaximumVersionToValidate = value;
                        }
                    }
                    else
                    {
                        _minVersion = value;
                        _maxVersion = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the path to the folder containing the product
        /// installer you are upgrading with this Patch.
        /// </summary>
        public string TargetInstallerBuildDirectory
        {
            get
            {
                return _targetInstallerBuildDirectory;
            }

            private set
            {
                Validator.ThrowIfNullArgument(value, "value");
                if (_targetInstallerBuildDirectory != value)
                {
                    _targetInstallerBuildDirectory = value;
                    OnPropertyChanged(TargetInstallerBuildDirectoryProperty);
                }
            }
        }

        /// <summary>
        /// Gets the name of the installer this Patch is upgrading.
        /// </summary>
        /// <remarks>Use <see cref="Installer.ProductName"/> to set the name of this
        /// Patch.</remarks>
        public string TargetInstallerProductName
        {
            get
            {
                return _targetInstallerProductName;
            }

            private set
            {
                if (_targetInstallerProductName != value)
                {
                    _targetInstallerProductName = value;
                    OnPropertyChanged(TargetInstallerProductNameProperty);
                }
            }
        }

        /// <summary>
        /// Gets the upgrade code of the installer this Patch is upgrading.
        /// </summary>
        /// <remarks>Use <see cref="Installer.UpgradeCode"/> to set the upgrade
        /// code of this Patch.</remarks>
        public Guid TargetInstallerUpgradeCode
        {
            get
            {
                return _targetInstallerUpgradeCode;
            }

            private set
            {
                Validator.ThrowIfInvalidGuid(value, "value");
                if (_targetInstallerUpgradeCode != value)
                {
                    _targetInstallerUpgradeCode = value;
                    OnPropertyChanged(TargetInstallerUpgradeCodeProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum version of the product to which this Patch
        /// can apply a Patch.
        /// </summary>
        [DefaultObject(typeof(Version), "Empty")]
        internal Version TargetInstallerMinimumVersionToValidate
        {
            get
            {
                return _minVersion;
            }

            set
            {
                // The minimum may not exceed the current maximum. When widening a range upward,
                // set the maximum first. When moving it downward, set the minimum first.
                Validator.ThrowIfHigherVersionThan(value, _maxVersion, "value");
                if (_minVersion != value)
                {
                    _minVersion = value;
                    OnPropertyChanged(MinimumVersionProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum version of the product to which this Patch
        /// can apply a Patch.
        /// </summary>
        [DefaultObject(typeof(Version), "Empty")]
        internal Version TargetInstallerMaximumVersionToValidate
        {
            get
            {
                return _maxVersion;
            }

            set
            {
                // The maximum may not fall below the current minimum; see the ordering rule on the
                // minimum setter.
                Validator.ThrowIfLowerVersionThan(value, _minVersion, "value");
                if (_maxVersion != value)
                {
                    _maxVersion = value;
                    OnPropertyChanged(MaximumVersionProperty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the product that is required to be installed when
        /// installing this Patch.
        /// </summary>
        [DefaultObject(typeof(RequiredProductForPatch), "None")]
        public RequiredProductForPatch RequiredProduct
        {
            get
            {
                return _requiredProduct;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // This is a reference comparison. Assigning a different instance with identical
                // values still raises the change notification.
                if ((object)_requiredProduct != (object)value)
                {
                    _requiredProduct = value;
                    OnPropertyChanged(RequiredProductProperty);
                }
            }
        }

        /// <summary>
        /// Converts the XML data of a Patch definition to a Patch object that extends
        /// and overrides any existing definition.
        /// </summary>
        /// <param name="node">The XmlNode that defines a Patch.</param>
        /// <remarks>
        /// An installer made up of objects instantiated from NationalInstruments.InstallerBuilder.dll
        /// that extend and override each other, where the last definition specified
        /// is used. Multiple versions of a Patch type object can be instantiated,
        /// while there can only be one IInstaller object. This enables you to
        /// replace any Patch type object by instantiating it with the values
        /// you want, while retaining the defaults for properties you do not specify.
        /// </remarks>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            base.OnLoadObjectFromXml(node);
            this.LoadObjectCompleteHandler(node);
        }

        /// <summary>
        /// Do not directly use this method. It is for internal code only.
        /// </summary>
        /// <param name="node">XmlNode to load property values from.</param>
        /// <returns>An instance of a Patch.</returns>
        internal object LoadObjectCompleteHandler(XmlNode node)
        {
            // These fields are written directly, so setter validation and notifications are
            // skipped. A missing build directory reads as null, and a missing version reads as
            // 0.0. ValidateTargetInstallerProperties treats both as unset.
            _targetInstallerBuildDirectory = ProjectFileReader.GetPropertyString(node, XmlTargetInstallerBuildOutputDirectory, null);
            _targetInstallerUpgradeCode = ProjectFileReader.GetGuidFromXmlNode(node, XmlTargetInstallerUpgradeCode, Guid.Empty);
            _targetInstallerProductName = ProjectFileReader.GetPropertyString(node, XmlTargetInstallerProductName, string.Empty);
            _targetInstallerVersion = ProjectFileReader.GetVersionFromXmlNode(node, XmlTargetInstallerVersion, new Version());
            // This must run after the base load, because every fallback reads a property that the
            // base class has just loaded from the same node.
            this.ValidateTargetInstallerProperties();

            // Read RequiredProductForPatch now that all its corresponding properties have been read 
            // in a preceding recursive call from the base class. 
            XmlNode requiredProductsNode = node.SelectSingleNode(RequiredProductProperty);
            if (requiredProductsNode != null)
            {
                // A fresh instance is created so values from an earlier definition do not leak
                // into this one. When the element is absent, the current required product is kept.
                _requiredProduct = new RequiredProductForPatch();
                _requiredProduct.LoadObjectFromXml(requiredProductsNode);
            }

            return this;
        }

        internal void ValidateTargetInstallerProperties()
        {
            // An empty or whitespace-only directory means the target build is the one in this
            // installer's own build directory. The patch output then moves into a Patch subfolder
            // so it does not overwrite that build. For example, C:\Build becomes the target, and
            // the patch builds to C:\Build\Patch. The internal directory must be read before the
            // append.
            if (string.IsNullOrWhiteSpace(_targetInstallerBuildDirectory))
            {
                _targetInstallerBuildDirectory = this.BuildOutputSettings.BuildDirectoryInternal;
                this.BuildOutputSettings.BuildDirectory += @"\Patch";
            }

            // The target takes over the current upgrade code, and this patch then gets a new one.
            // Reversing the two lines would lose the original code. Each call that reaches this
            // branch generates a different code.
            if (this.TargetInstallerUpgradeCode == Guid.Empty)
            {
                this.TargetInstallerUpgradeCode = this.UpgradeCode;
                this.UpgradeCode = Guid.NewGuid();
            }

            // Both 0.0 (the load default) and null count as unset. Assigning through the property
            // also collapses the minimum and maximum to the product version.
            if (this.TargetInstallerVersion == new Version() || this.TargetInstallerVersion == null)
            {
                this.TargetInstallerVersion = this.ProductVersion;
            }

            if (string.IsNullOrWhiteSpace(this.TargetInstallerProductName))
            {
                this.TargetInstallerProductName = this.ProductName;
            }
        }

        internal override string GetProjectRootNodeName()
        {
            return PatchProjectRootName;
        }

        internal override void BuildStageMdfInitialized()
        {
            Installer.Sequencer.ValidateDeploymentForPatch(this);
        }

        internal override void BuildStageDeveloperOptionsConfigured()
        {
            Installer.Sequencer.InitializePatch(this);
        }

        internal override BuildMode GetBuildMode()
        {
            return BuildMode.CompositePatch;
        }

        internal override Language GetLanguage(Language language)
        {
            // The requested language is returned unchanged.
            return language;
        }
    }
}
