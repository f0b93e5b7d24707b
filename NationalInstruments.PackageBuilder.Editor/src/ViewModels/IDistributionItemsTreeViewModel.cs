/*
 * Declares the tree of distribution item view models that mirrors a distribution's item models. It
 * adds operations to insert items, directories and shortcuts, to list the items, to update targets
 * for a package, and to find items that do not fit a package architecture.
 */
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model handling display of the contents of the selected distribution.
    /// </summary>
    public interface IDistributionItemsTreeViewModel : IMirrorTreeViewModel<IDistributionItemViewModel, IDistributionItem>, IChildNodesSelector
    {
        /// <summary>
        /// View model for a distribution.
        /// </summary>
        IDistributionViewModel DistributionViewModel { get; }

        /// <summary>
        /// Returns an array, so one source item can yield several distribution items; the caller
        /// passes in the failures set and keeps it after the call.
        /// </summary>
        IDistributionItemViewModel[] InsertDistributionItemForSourceItem(IDistributionItemViewModel destinationParentItem,
           ISourceItemViewModel parentToInsert, string proxyParentPath, ISet<string> failures);

        IDistributionDirectoryItemViewModel InsertNewDirectory(IDistributionItemViewModel parentNode, string newDirectoryName);

        IEnumerable<IDistributionItemViewModel> GetDistributionItemViewModels();

        void UpdateTargets(IPackage package);

        /// <summary>
        /// Takes the same PackageArchitecture type that IPackageArchitectureValidator checks.
        /// </summary>
        IEnumerable<IDistributionItemViewModel> GetIncompatibleItems(PackageArchitecture architecture);

        IDistributionShortcutItemViewModel InsertNewShortcut(IDistributionItemViewModel target);
    }
}
