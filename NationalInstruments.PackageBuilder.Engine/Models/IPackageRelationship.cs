namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A relationship from a package to another package, by name and version.
    /// </summary>
    public interface IPackageRelationship : IModelBase
    {
        string DisplayName { get; }

        string PackageName { get; }

        /// <summary>
        /// The package of the solution this relationship refers to, if any.
        /// </summary>
        IPackage Package { get; set; }

        Relation Relation { get; set; }

        Constraint Constraint { get; set; }

        VersionType VersionType { get; set; }

        string Version { get; set; }

        /// <summary>
        /// True while the version follows the referenced package's version.
        /// </summary>
        bool IsVersionSyncedToPackage { get; }

        /// <summary>
        /// Takes the referenced package's version when the version follows it.
        /// </summary>
        void SetPackageVersionIfSyncedToPackage();
    }
}
