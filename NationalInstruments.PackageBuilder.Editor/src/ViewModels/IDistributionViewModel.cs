using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a distribution
    /// </summary>
    public interface IDistributionViewModel : ITreeNodeViewModel, IChildNodesSelector
    {
        /// <summary>
        /// Model of the distribution
        /// </summary>
        IDistribution Model { get; set; }

        /// <summary>
        /// File system path to the directory where the solution build output will be created
        /// </summary>
        string OutputDirectory { get; }

        /// <summary>
        /// Tree view model of the distribution items
        /// </summary>
        IDistributionItemsTreeViewModel DistributionItemsTreeViewModel { get; }

        /// <summary>
        /// Deletes distribution items from the item tree view model
        /// </summary>
        /// <param name="itemsToDelete">The items to remove.</param>
        void DeleteDistributionItems(IEnumerable<IDistributionItemViewModel> itemsToDelete);
    }
}
