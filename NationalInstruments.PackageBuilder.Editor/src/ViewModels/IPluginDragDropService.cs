/*
 * Checks drag-and-drop into a distribution. It can test one source item against a destination
 * path, giving a reason on failure, or filter dropped items for a target item, returning the
 * reasons.
 */
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface IPluginDragDropService
    {
        bool CanDropSourceItem(IDistribution distribution, string destinationPath, ISourceItem droppedItem, out string failureReason);
        IEnumerable<IDistributionItem> FilterDrop(
            IDistribution distribution, 
            IDistributionItem targetItem, 
            IEnumerable<IDistributionItem> droppedItems,
            out IEnumerable<string> failureReasons);
    }
}
