using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package distribution and the properties of the package it builds.
    /// </summary>
    public interface IPackage : IDistribution
    {
        string PackageName { get; set; }

        /// <summary>
        /// The package name derived from the other properties.
        /// </summary>
        string ComputedPackageName { get; }

        string ProductName { get; set; }

        /// <summary>
        /// The supported OS, as a PackageArchitecture name.
        /// </summary>
        string Architecture { get; set; }

        string Section { get; set; }

        string DisplayVersion { get; set; }

        AutoIncrementVersionNumber AutoIncrementVersion { get; set; }

        string MaintainerName { get; set; }

        string MaintainerEmail { get; set; }

        string Homepage { get; set; }

        string ReadMeTextFile { get; set; }

        string LicenseFile { get; set; }

        bool RequiresImmediateReboot { get; set; }

        string Synopsis { get; set; }

        string Description { get; set; }

        string ReleaseNotes { get; set; }

        bool Runtime { get; set; }

        bool StoreProduct { get; set; }

        bool LegacyProduct { get; }

        bool IsUtility { get; }

        bool UserVisible { get; }

        IList<ICustomExecute> CustomExecutes { get; set; }

        ReadOnlyObservableCollection<IPackageRelationship> PackageRelationships { get; }

        void AddPackageRelationship(IPackageRelationship packageRelationship);

        void RemovePackageRelationship(IPackageRelationship packageRelationship);

        /// <summary>
        /// The display version, or the version when no display version is set.
        /// </summary>
        string GetActualDisplayVersion();
    }
}
