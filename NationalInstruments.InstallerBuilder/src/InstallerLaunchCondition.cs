using System.Xml;
using NationalInstruments.InstallerBuilder.Internal;

namespace NationalInstruments.InstallerBuilder
{   
    /// <summary>
    /// A collection of supported configurations, typically used when building an installer.
    /// </summary>
    public class InstallerLaunchCondition : SerializableObject
    {
        #region Default Values
        
        /// <summary>
        /// None means no requirement. These defaults stay in place after the parameterless
        /// constructor.
        /// </summary>
        private SupportedOperatingSystem _minOSRequirement = SupportedOperatingSystem.None;

        private SupportedOperatingSystem _maxOSRequirement = SupportedOperatingSystem.None;
        
        private SupportedDotNetVersion _dotNetVersion = SupportedDotNetVersion.None;

        #endregion

        #region Property Names

        internal const string MinimumOperatingSystemProperty = "MinimumOperatingSystem";
        
        private const string MaximumOperatingSystemProperty = "MaximumOperatingSystem";
        
        internal const string MinimumDotNetVersionProperty = "MinimumDotNetVersion";

        #endregion

        #region Xml Node Names

        private const string XmlNodeNameMaximumOperatingSystem = "MaximumOperatingSystem";

        private const string XmlNodeNameMinimumOperatingSystem = "MinimumOperatingSystem";

        private const string XmlNodeNameMinimumDotNetVersion = "MinimumDotNetVersion";

        #endregion
        
        #region Construction
        
        /// <summary>
        /// Initializes a new instance of the InstallerLaunchCondition class.
        /// </summary>
        internal InstallerLaunchCondition()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the InstallerLaunchCondition class.
        /// </summary>
        /// <param name="minOS">The minimum operating system supported.</param>
        /// <param name="maxOS">The maximum operating system supported.</param>
        /// <param name="dotNetVersions">The minimum .Net version that must be present before continuing installation.</param>
        public InstallerLaunchCondition(SupportedOperatingSystem minOS, SupportedOperatingSystem maxOS, SupportedDotNetVersion dotNetVersions)
        {
            Validator.ThrowIfNullArgument(minOS, "minOS");
            Validator.ThrowIfNullArgument(maxOS, "maxOS");
            Validator.ThrowIfNullArgument(dotNetVersions, "dotNetVersions");
            // A None maximum means no upper bound, so the min-not-above-max check is skipped.
            if (maxOS != SupportedOperatingSystem.None)
            {
                Validator.ThrowIfOSVersionIsGreater(minOS, maxOS, "minOS");
            }

            _minOSRequirement = minOS;
            _maxOSRequirement = maxOS;
            _dotNetVersion = dotNetVersions;
        }

        #endregion
        
        #region Public Interface
        
        /// <summary>
        /// Returns or sets the minimum operating system supported.
        /// </summary>  
        public SupportedOperatingSystem MinimumOperatingSystem
        {
            get
            {
                return _minOSRequirement;
            }

            set
            {
                // If none, we dont have max os to compare
                Validator.ThrowIfNullArgument(value, "value");
                
                // A None maximum means no upper bound, so there is nothing to compare against.
                if (_maxOSRequirement != SupportedOperatingSystem.None)
                {
                    Validator.ThrowIfOSVersionIsGreater(value, _maxOSRequirement, "value");
                }

                if (_minOSRequirement != value)
                {
                    _minOSRequirement = value;
                    OnPropertyChanged(MinimumOperatingSystemProperty);
                }
            }
        }

        /// <summary>
        /// Returns or sets the maximum operating system supported.
        /// </summary>  
        public SupportedOperatingSystem MaximumOperatingSystem
        {
            get
            {
                return _maxOSRequirement;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");
                // A None maximum means no upper bound, so it is not compared with the minimum.
                // When moving both bounds, change them in an order that keeps the minimum at or
                // below the maximum at each step.
                if (value != SupportedOperatingSystem.None)
                {
                    Validator.ThrowIfOSVersionIsLower(value, _minOSRequirement, "value");
                }

                if (_maxOSRequirement != value)
                {
                    _maxOSRequirement = value;
                    OnPropertyChanged(MaximumOperatingSystemProperty);
                }
            }
        }

        /// <summary>
        /// Returns or sets the minimum .Net version that must be present  before continuing installation.
        /// </summary>
        public SupportedDotNetVersion MinimumDotNetVersion
        {
            get
            {
                return _dotNetVersion;
            }

            set
            {
                Validator.ThrowIfNullArgument(value, "value");

                if (_dotNetVersion != value)
                {
                    _dotNetVersion = value;
                    OnPropertyChanged(MinimumDotNetVersionProperty);
                }
            }
        }

        #endregion
        
        #region Private Functions

        /// <summary>
        /// Resets the launch conditions to their default values.
        /// </summary>
        private void SetDefaults()
        {
            _minOSRequirement = SupportedOperatingSystem.None;
            
            _maxOSRequirement = SupportedOperatingSystem.None;

            _dotNetVersion = SupportedDotNetVersion.None;
        }

        /// <summary>
        /// Writes a supported operating system node.
        /// </summary>
        private static void WriteOSNode(XmlWriter writer, string propertyName, SupportedOperatingSystem osRequirement)
        {
            if (writer == null)
            {
                return;
            }
           
            writer.WriteElementString(propertyName, osRequirement.Name);
        }

        #endregion

        #region LoadXmlMethod

        /// <summary>
        /// Function to load the supported configuration from the XmlNode into SupportedConfiguration object. 
        /// </summary>
        protected override void OnLoadObjectFromXml(XmlNode node)
        {
            if (node != null)
            {
                // Pick up the minimum supported operating system.
                string xpath = XmlNodeNameMinimumOperatingSystem;

                // Fields are assigned directly, bypassing the setters and their notifications. The
                // range is checked only after both values are read.
                _minOSRequirement = SupportedOperatingSystem.GetOSFromString(ProjectFileReader.GetInnerText(node, xpath, ""));

                // Pick up maximum supported operating system.
                xpath = XmlNodeNameMaximumOperatingSystem;

                _maxOSRequirement = SupportedOperatingSystem.GetOSFromString(ProjectFileReader.GetInnerText(node, xpath, ""));

                if (_maxOSRequirement != SupportedOperatingSystem.None)
                {
                    // A project file with a minimum above its maximum makes loading throw.
                    Validator.ThrowIfOSVersionIsGreater(_minOSRequirement, _maxOSRequirement, "minOS");
                }
                
                // Pick up the Minimum dot net version required or set to default if not found
                xpath = XmlNodeNameMinimumDotNetVersion;

                // No range check applies to the .NET version.
                _dotNetVersion = SupportedDotNetVersion.GetDotNetVersionFromString(ProjectFileReader.GetInnerText(node, xpath, ""));
            }
        }

        #endregion

        #region Write Xml Method

        /// <summary>
        /// Function to write the supported configurations to an xml writer.
        /// </summary>
        /// <param name="writer">The writer contents are to be written to.</param>
        protected override void OnWriteObjectToXml(XmlWriter writer)
        {
            // Names written here are parsed back by GetOSFromString and GetDotNetVersionFromString
            // on load, so each Name must map back to the same value. Loading looks elements up by
            // name, so their order does not matter.
            writer.WriteElementString(XmlNodeNameMinimumOperatingSystem, MinimumOperatingSystem.Name);
            writer.WriteElementString(XmlNodeNameMaximumOperatingSystem, MaximumOperatingSystem.Name);
            writer.WriteElementString(XmlNodeNameMinimumDotNetVersion, MinimumDotNetVersion.Name);
        }

        #endregion
    }
}
