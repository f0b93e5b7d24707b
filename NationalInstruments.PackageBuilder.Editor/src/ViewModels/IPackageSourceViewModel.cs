/*
 * Declares a source of packages for the package selector. It splits the source's packages into
 * selected and non-selected sets, shows a read-only view of them in grid columns, and offers a
 * filter choice. The PackageFilter enum lists the filter choices with display names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface IPackageSourceViewModel : ISelectorSourceViewModel
    {
        PackageFilter PackageFilter { get; set; }

        ObservableCollection<Column> Columns { get; }

        IEnumerable<ISelectablePackage> Packages { get; }

        IEnumerable<ISelectablePackage> SelectedPackages { get; }

        IEnumerable<ISelectablePackage> NonSelectedPackages { get; }

        void AddPackage(ISelectablePackage package);

        ReadOnlyObservableCollection<ISelectablePackage> ShownPackages { get; }

        bool ShowPackageFilter { get; }
    }

    /// <summary>
    /// Used to specify a filter to use when getting the packages from the package source
    /// </summary>
    public enum PackageFilter
    {
        /// <summary>
        /// The Display names are the labels shown for each filter option. The member names, not
        /// these labels, are what the code compares and stores.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Runtime Deployment Packages Only")]
        RuntimeDeploymentPackagesOnly,
        [System.ComponentModel.DataAnnotations.Display(Name = "Products Only")]
        ProductsOnly,
        [System.ComponentModel.DataAnnotations.Display(Name = "All Visible Packages")]
        AllVisiblePackages,
        [System.ComponentModel.DataAnnotations.Display(Name = "All Packages (including hidden)")]
        AllPackages
    }
}
