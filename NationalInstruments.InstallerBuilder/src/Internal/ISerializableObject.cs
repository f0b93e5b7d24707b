using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

namespace NationalInstruments.InstallerBuilder.Internal
{
    /// <summary>
    ///Delegate chosen by IPackageObject when it needs to convert an unknown type to Xml.
    /// </summary>
    internal delegate void WriteXmlForUnknownTypeCallBack(XmlWriter writer, object sender, object propertyValue);

    /// <summary>
    /// Delegate chosen by IPackageObject when it needs to convert an unknown type from Xml.
    /// </summary>
    internal delegate object ReadUnknownTypeFromXmlNodeCallBack(XmlNode xmlNode);

    /// <summary>
    /// Defines methods to load an object and write an object to an XML document.
    /// </summary>
    public interface ISerializableObject
    {
        /// <summary>
        ///  Loads an object from an XML document.
        /// </summary>
        /// <param name="node">Specifies the XML node.</param>
        void LoadObjectFromXml(XmlNode node);
        /// <summary>
        /// Writes an object to an XML document.
        /// </summary>
        /// <param name="writer">Specifes the XML writer object.</param>
        void WriteObjectToXml(XmlWriter writer);
    }

    /// <summary>
    /// Indicates the activation setting that determines if and when the activation process runs.
    /// </summary>
    public enum ActivationMode
    {
        /// <summary>
        /// Indicates the activation process runs when the product is launched.
        /// </summary>
        AtProductLaunch = 0,
        /// <summary>
        /// Indicates the activation process runs at the end of the installation unless the installation is silent.
        /// </summary>
        ShowIfNotSilentAtInstallEnd = 1,
        /// <summary>
        /// Indicates the activation process always runs at the end of the installation.
        /// </summary>
        ShowAlwaysOnInstallEnd = 2,
        /// <summary>
        /// Indicates volume license information is imported.
        /// </summary>
        ImportVlmInformation = 4,
    }

    /// <summary>
    /// Indicates whether data still has to be cached.
    /// </summary>
    internal enum DataCacheState
    {
        /// <summary>
        /// Indicates the data has not been cached yet.
        /// </summary>
        DataToCache = 0,
        /// <summary>
        /// Indicates the data is cached.
        /// </summary>
        DataCached = 1,
        /// <summary>
        /// Indicates the default cache state.
        /// </summary>
        Default = DataToCache,
    }

    /// <summary>
    /// Indicates how product determines its installation mode: per-user or per-machine.
    /// </summary>
    internal enum InstallationMode
    {
        /// <summary>
        /// Indicates the installation mode per user.
        /// </summary>
        PerUser,
        /// <summary>
        /// Indicates the installation mode per machine.
        /// </summary>
        ForceAllUsers,
        /// <summary>
        /// Indicates the installation mode per machine if the user has privilege to do so; otherwise, the installation mode reverts to
        /// <see cref="PerUser"/>.
        /// </summary>
        AllUsersIfPrivilegeAllows,
        /// <summary>
        /// Indicates the distribution must have a default mode installation.
        /// </summary>
        Default = ForceAllUsers
    }

    /// <summary>
    /// Options of the distribution.
    /// </summary>
    internal enum MdfOption
    {
        /// <summary>
        /// Indicates patch targets are included with their patches.
        /// </summary>
        IncludePatchTargetsWithPatches = 1,
        /// <summary>
        /// Indicates products are cached at the disk prompt.
        /// </summary>
        CacheProductsAtDiskPrompt = 2,
        /// <summary>
        /// Indicates products are cached at install time.
        /// </summary>
        CacheProductsAtInstall = 4,
    }

    /// <summary>
    /// Identifies a piece of product information.
    /// </summary>
    internal enum ProductInformationType
    {
        /// <summary>
        /// The upgrade code of the product.
        /// </summary>
        UpgradeCode = 1,
        /// <summary>
        /// The version of the product.
        /// </summary>
        Version = 2,
        /// <summary>
        /// Extra information about the flavor of the product.
        /// </summary>
        ExtraFlavorInformation = 3,
        /// <summary>
        /// Whether the product is a patch.
        /// </summary>
        IsPatch = 4,
    }

    /// <summary>
    /// Indicates why an installer could not be found.
    /// </summary>
    internal enum ReasonForMissingInstaller
    {
        /// <summary>
        /// The return value has to be checked.
        /// </summary>
        CheckReturnValue = 0,
        /// <summary>
        /// The location is not a distribution.
        /// </summary>
        NotDistribution = 1,
        /// <summary>
        /// The removable media is not present.
        /// </summary>
        RemovableMediaNotPresent = 2,
        /// <summary>
        /// The network location is not accessible.
        /// </summary>
        NetworkLocationNotAccessible = 3,
        /// <summary>
        /// The path was not found.
        /// </summary>
        PathNotFound = 4,
        /// <summary>
        /// The location holds a different distribution.
        /// </summary>
        IncorrectDistribution = 5,
        /// <summary>
        /// The destination conflicts with another one.
        /// </summary>
        DestinationConflict = 6,
        /// <summary>
        /// The product is missing.
        /// </summary>
        ProductMissing = 7,
        /// <summary>
        /// The wrong volume is present.
        /// </summary>
        WrongVolume = 8,
        /// <summary>
        /// The installer was found.
        /// </summary>
        InstallerFound = int.MaxValue,
    }

    /// <summary>
    /// Identifies a resource string. No member has the value 0, so default(ResourceStrings) names
    /// no string and Enum.IsDefined returns false for it. A field left uninitialized must be
    /// checked before use.
    /// </summary>
    internal enum ResourceStrings
    {
        /// <summary>
        /// Numbering starts at 1 and each value is set explicitly, so reordering the members does
        /// not change any number.
        /// </summary>
        DistributionTitle = 1,
        /// <summary>
        /// Values run without gaps from 1 to 4. A cast from int accepts any number, such as 0 or 5,
        /// without error, so a value read from outside needs Enum.IsDefined to confirm it names a
        /// member.
        /// </summary>
        WelcomeDialogTitle = 2,
        /// <summary>
        /// Two members with the same number would be indistinguishable once converted to int, and
        /// Enum.ToString could return either name.
        /// </summary>
        WelcomeDialogText = 3,
        /// <summary>
        /// A new member should take the next unused number, 5. Existing numbers should stay fixed
        /// so that any stored or exchanged value keeps naming the same string.
        /// </summary>
        SingleDirectoryDialogText = 4,
    }

    /// <summary>
    /// Severity level.
    /// </summary>
    internal enum SeverityLevel
    {
        /// <summary>
        /// Indicates it is a valid severity level.
        /// </summary>
        Valid,
        /// <summary>
        /// Indicates it is a warning severity level.
        /// </summary>
        Warning,
        /// <summary>
        /// Indicates it is an error severity level .
        /// </summary>
        Error,
    }
}
