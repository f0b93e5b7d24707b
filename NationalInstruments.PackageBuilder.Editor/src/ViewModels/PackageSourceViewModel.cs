/*
 * Presents one source of packages as a list that can be filtered by package kind. All packages
 * live in a filterable collection, and the view binds to a read-only wrapper over it. Packages,
 * SelectedPackages and NonSelectedPackages read every item regardless of the filter. When
 * filtering is allowed, each change to PackageFilter swaps in the matching predicate.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm.DataAnnotations;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{  
    /// <summary>
    /// ViewModel for the package source controls
    /// </summary>
    [POCOViewModel]    
    public class PackageSourceViewModel : IPackageSourceViewModel
    {
        public object ParentViewModel { get; set; }

        private readonly FilterableObservableCollection<ISelectablePackage> _packages;
        /// <summary>
        /// Each filter value maps to a test on the wrapped package: the runtime flag, the
        /// store-product flag, the user-visible flag, or accept everything.
        /// </summary>
        private readonly IReadOnlyDictionary<PackageFilter, Func<ISelectablePackage, bool>> _filterPredicates = new Dictionary<PackageFilter, Func<ISelectablePackage, bool>>
                                         {
                                             {PackageFilter.RuntimeDeploymentPackagesOnly, x => x.Package.Runtime},
                                             {PackageFilter.ProductsOnly, x => x.Package.StoreProduct},
                                             {PackageFilter.AllVisiblePackages, x => x.Package.UserVisible},
                                             {PackageFilter.AllPackages, x => true}
                                         };
        
        // Currently is only for solution packages where users can add runtime deployment option, store products, or all visible packages.
        public PackageSourceViewModel(IEnumerable<ISelectablePackage> packages, IEnumerable<Column> columns, bool allowFilterProducts = false)
        {
            _packages = new FilterableObservableCollection<ISelectablePackage>(packages);
            ShownPackages = new ReadOnlyObservableCollection<ISelectablePackage>(_packages);
            Columns = new ObservableCollection<Column>(columns);
            
            ShowPackageFilter = allowFilterProducts;            
            // Called directly once so the starting PackageFilter value is applied. After that, the
            // POCO proxy calls it whenever the virtual PackageFilter property changes.
            OnPackageFilterChanged();
        }
        
        public virtual bool IsSelected { get; set; }
        public virtual string Label { get; set; }
        public virtual PackageFilter PackageFilter { get; set; }
        public ObservableCollection<Column> Columns { get; }
        public IEnumerable<ISelectablePackage> Packages => _packages.AllItems;
        /// <summary>
        /// Uses AllItems, so a checked package that the current filter hides still counts as
        /// selected.
        /// </summary>
        public IEnumerable<ISelectablePackage> SelectedPackages => _packages.AllItems.Where(p => p.Selected);
        public IEnumerable<ISelectablePackage> NonSelectedPackages => _packages.AllItems.Where(p => !p.Selected);
        public ReadOnlyObservableCollection<ISelectablePackage> ShownPackages { get; }
        public bool ShowPackageFilter { get; }

        public void AddPackage(ISelectablePackage package)
        {
            _packages.Add(package);
        }

        protected void OnPackageFilterChanged()
        {
            if (ShowPackageFilter)
            {
                // The indexer throws KeyNotFoundException for a filter value that is not one of
                // the four keys. When filtering is off this line is skipped and no filter is ever
                // assigned.
                _packages.Filter = _filterPredicates[PackageFilter];
            }
        }
    }
}
