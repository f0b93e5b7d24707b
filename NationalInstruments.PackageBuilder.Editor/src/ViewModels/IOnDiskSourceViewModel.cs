using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Source of packages taken from installer media on disk.
    /// </summary>
    public interface IOnDiskSourceViewModel : ISelectorSourceViewModel
    {
        /// <summary>
        /// Suites found on the installer media.
        /// </summary>
        ObservableCollection<IMediaSuiteViewModel> Suites { get; }

        /// <summary>
        /// Products the user has selected.
        /// </summary>
        IEnumerable<IMediaProductViewModel> SelectedProducts { get; }

        /// <summary>
        /// Creates the suite for an existing on disk installer product.
        /// </summary>
        /// <param name="product">The on disk installer product.</param>
        /// <returns>Object to await on.</returns>
        Task CreateOnDiskProductSuiteAsync(IOnDiskInstallerProduct product);

        /// <summary>
        /// Loads installer media.
        /// </summary>
        /// <returns>Object to await on.</returns>
        Task LoadInstallerAsync();

        /// <summary>
        /// Determines whether installer media can be loaded.
        /// </summary>
        /// <returns>True if installer media can be loaded.</returns>
        bool CanLoadInstallerAsync();
    }
}
