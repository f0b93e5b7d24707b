/*
 * Builds package source view models from two places: packages in the current solution, chosen by a
 * predicate and built synchronously, and packages from the package manager, built asynchronously.
 * Both take unselectable and pre-selected packages, a comparer to match them, and the grid
 * columns.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface IPackageSourceViewModelsFactory
    {
        IPackageSourceViewModel CreateSolutionPackageSourceViewModel(
            IEnumerable<IPackage> unselectablePackages,
            IEnumerable<IPackage> preSelectedPackages,
            System.Predicate<IPackage> packageFilter,
            IEqualityComparer<IPackage> packageComparer,
            IEnumerable<Column> columns);

        Task<IPackageSourceViewModel> CreatePackageManagerPackageSourceViewModelAsync(
            IEnumerable<IPackage> unselectablePackages, IEnumerable<IPackage> preSelectedPackages,
            IEqualityComparer<IPackage> packageComparer, IEnumerable<Column> columns);
    }
}
