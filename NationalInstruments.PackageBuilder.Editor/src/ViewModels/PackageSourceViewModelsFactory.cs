/*
 * Builds the package source models for the selection dialog from two places: the packages in the
 * current solution and the packages installed by the package manager. Both paths end in
 * CreatePackageSourceViewModel. It wraps each package in a selectable item and marks the item
 * locked or checked by comparing it with the caller's lists. It then hands the items to the source
 * model factory and sets the label. Only the installed-packages source enables the kind filter;
 * the solution source disables it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using ISolutionProvider = NationalInstruments.PackageBuilder.Engine.ISolutionProvider;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class PackageSourceViewModelsFactory : IPackageSourceViewModelsFactory
    {
        private readonly ISolutionProvider _solutionProvider;
        private readonly IPackageManagerWrapper<IPackage, IFeed> _packageManagerWrapper;
        private readonly Func<IPackage, ISelectablePackage> _selectablePackageFactory;
        private readonly Func<IEnumerable<ISelectablePackage>, IEnumerable<Column>, bool, IPackageSourceViewModel> _packageSourceViewModelFactory;
        private readonly IMessageBoxService _messageBoxService;

        public PackageSourceViewModelsFactory(ISolutionProvider solutionProvider, 
                                              IPackageManagerWrapper<IPackage, IFeed> packageManagerWrapper,
                                              Func<IPackage, ISelectablePackage> selectablePackageFactory,
                                              Func<IEnumerable<ISelectablePackage>, IEnumerable<Column>, bool,
                                                  IPackageSourceViewModel>
                                                  packageSourceViewModelFactory,
                                              IMessageBoxService messageBoxService)
        {
            _solutionProvider = solutionProvider;
            _packageManagerWrapper = packageManagerWrapper;
            _selectablePackageFactory = selectablePackageFactory;
            _packageSourceViewModelFactory = packageSourceViewModelFactory;
            _messageBoxService = messageBoxService;
        }
        
        /// <inheritdoc />
        public IPackageSourceViewModel CreateSolutionPackageSourceViewModel(IEnumerable<IPackage> unselectablePackages, IEnumerable<IPackage> preSelectedPackages, 
                                                                            System.Predicate<IPackage> packageFilter, IEqualityComparer<IPackage> packageComparer,
                                                                            IEnumerable<Column> columns)
        {
            var solutionPackages = GetSolutionPackages(packageFilter);
            // Passes false so the solution list never shows the package filter, while the
            // installed list below takes the default of true.
            return CreatePackageSourceViewModel(solutionPackages, unselectablePackages, preSelectedPackages, 
                                                packageComparer, columns, "Solution Packages", false);
        }

        /// <inheritdoc />
        public async Task<IPackageSourceViewModel> CreatePackageManagerPackageSourceViewModelAsync(IEnumerable<IPackage> unselectablePackages, IEnumerable<IPackage> preSelectedPackages,
                                                                                                   IEqualityComparer<IPackage> packageComparer, IEnumerable<Column> columns)
        {
            // Waits for the full installed list before any item is created, so the source model is
            // built only after the package manager has answered.
            var packageManagerPackages = await GetPackageManagerPackagesAsync(packageComparer);
            return CreatePackageSourceViewModel(packageManagerPackages, unselectablePackages, preSelectedPackages,
                                                packageComparer, columns, "Installed Packages");
        }
        
        /// <summary>
        /// The label is set after the factory returns, so the source model's constructor runs
        /// before its Label is assigned.
        /// </summary>
        internal IPackageSourceViewModel CreatePackageSourceViewModel(IEnumerable<IPackage> packages, IEnumerable<IPackage> unselectablePackages, IEnumerable<IPackage> preSelectedPackages,
                                                                      IEqualityComparer<IPackage> packageComparer, IEnumerable<Column> columns,
                                                                      string sourceTitle, bool allowFilterProducts = true)
        {
            var selectablePackages = CreateSelectablePackages(packages, unselectablePackages, preSelectedPackages, packageComparer);
            var sourceViewModel = _packageSourceViewModelFactory(selectablePackages, columns, allowFilterProducts);
            sourceViewModel.Label = sourceTitle;
            return sourceViewModel;
        }

        private IEnumerable<IPackage> GetSolutionPackages(System.Predicate<IPackage> packageFilter)
        {
            var solutionPackages = _solutionProvider.Solution.Distributions.OfType<IPackage>();
            // The predicate names the packages to leave out: a package is kept only when
            // packageFilter returns false for it.
            return solutionPackages.Where(p => !packageFilter(p));
        }
        
        private async Task<IEnumerable<IPackage>> GetPackageManagerPackagesAsync(IEqualityComparer<IPackage> packageComparer)
        {
            // Duplicates under the caller's comparer are collapsed, keeping the first occurrence,
            // before the exclusions below are applied.
            var packageManagerPackages = (await _packageManagerWrapper.GetInstalledPackagesAsync()).Distinct(packageComparer);
            IReadOnlyList<string> exclusionList = new[] {
                                                            "ni-package-manager",
                                                            "ni-package-manager-upgrader",
                                                            "ni-certificates",
                                                            "ni-package-manager-released",
                                                            "ni-package-manager-released-feed"
                                                        };

            // Legacy products are dropped, and so is any package whose name exactly equals one of
            // the listed package-manager names. The name match is case-sensitive.
            return packageManagerPackages.Where(p => !p.LegacyProduct)
                                         .Where(p => !exclusionList.Contains(p.PackageName));
        }

        private IEnumerable<ISelectablePackage> CreateSelectablePackages(IEnumerable<IPackage> possiblePackage, 
                                                                         IEnumerable<IPackage> unselectablePackages,
                                                                         IEnumerable<IPackage> preSelectedPackages,
                                                                         IEqualityComparer<IPackage> packageComparer)
        {
            // Materialized with ToArray so the factory runs once per package. A lazy Select would
            // create fresh items, with fresh check states, each time the result was enumerated.
            return possiblePackage.Select(p =>
                                          {
                                              var selectable = _selectablePackageFactory(p);
                                              // Example: with a comparer that matches by package
                                              // name, a package named a that also appears in
                                              // unselectablePackages is locked. If it also appears
                                              // in preSelectedPackages, it is checked but locked.
                                              selectable.IsSelectable = !unselectablePackages.Contains(p, packageComparer);
                                              selectable.Selected = preSelectedPackages.Contains(p, packageComparer);
                                              return selectable;
                                          })
                                  .ToArray();
        }
    }
}
