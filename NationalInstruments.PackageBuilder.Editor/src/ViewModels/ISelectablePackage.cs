using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Represents a package of any kind that supports selection
    /// </summary>
    public interface ISelectablePackage
    {
        /// <summary>
        /// True if the package is selected
        /// </summary>
        bool Selected { get; set; }

        /// <summary>
        /// True if the package is selectable (i.e not locked down)
        /// </summary>
        bool IsSelectable { get; set; }

        /// <summary>
        /// The package projection to show text for
        /// </summary>
        IPackage Package { get; }

        /// <summary>
        /// Text members are read-only projections of Package, used for grid columns.
        /// </summary>
        string ShortDescription { get; }

        string Description { get; }

        string DisplayName { get; }

        string PackageName { get; }

        string DisplayVersion { get; }

        string Section { get; }

        string PackageVersion { get; }

        string MaintainerName { get; }

        /// <summary>
        /// Product and infrastructure flags, usable by the picker's filters.
        /// </summary>
        bool IsProduct { get; }

        bool IsInfrastructure { get; }

        // Explicit template parameters and selection data
        Relation Relation { get; set; }

        /// <summary>
        /// Relation and constraint are applied when the selected package becomes a relationship.
        /// </summary>
        Constraint Constraint { get; set; }
    }
}
