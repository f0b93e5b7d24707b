/*
 * Picks the heading for a drag-drop hint in the custom tree. It shows "Connect to:" when the drag
 * would join a disconnected distribution item to a source item. On a distribution target it shows
 * how many items the drop would add, and on any other target it shows "Include in:". The counts
 * use the target's own FilterDrop and CanDropItem rules with PluginManager. They then drop
 * duplicate names or paths so the number matches what would actually be added.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.Views
{
    public class CustomTreeDropPositionConverter : CustomTreeDragDropHintMultiValueConverter
    {
        /// <summary>
        /// Passed straight to FilterDrop and CanDropItem; it is not checked for null here.
        /// </summary>
        public IPluginManager PluginManager { get; set; }

        public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            base.Convert(values, targetType, parameter, culture);

            if (TargetRecord == null)
            {
                return null;
            }

            // Checked before the distribution-target branch, so one source item over a
            // disconnected distribution item shows "Connect to:" rather than a count.
            if (IsReconnection(SelectedRecords, TargetRecord))
            {
                return "Connect to:";
            }

            if (TargetRecord is IDistributionItemViewModel targetItem)
            {
                return GetDropCountMessage(SelectedRecords, targetItem);
            }

            return "Include in:";
        }

        private bool IsReconnection(IEnumerable<ISelectableObject> selectedRecords, ISelectableObject targetRecord)
        {
            // Convert to list since we enumerate it multiple times
            var selectedList = selectedRecords.ToList();
            return IsDistributionItemToSourceItemReconnection(selectedList, targetRecord)
                   || IsSourceItemToDistributionItemReconnection(selectedList);
        }

        private bool IsDistributionItemToSourceItemReconnection(
            IEnumerable<ISelectableObject> selectedRecords,
            ISelectableObject targetRecord)
        {
            // True only when the target is a source item and every selected record is a
            // distribution item whose Connected is false; an empty selection also passes All.
            return targetRecord is ISourceItemViewModel && IsModelConnected(selectedRecords);
        }

        private bool IsModelConnected(IEnumerable<ISelectableObject> selectedRecords)
        {
            return selectedRecords.All(s => s is IDistributionItemViewModel item && !item.Connected);
        }

        private bool IsSourceItemToDistributionItemReconnection(IEnumerable<ISelectableObject> selectedRecords)
        {
            var selectedList = selectedRecords.ToList();
            // Reads the TargetRecord property, not a parameter; the target must be a disconnected
            // distribution item.
            if (TargetRecord is IDistributionItemViewModel targetItem && !targetItem.Connected)
            {
                if (selectedList.All(s => s is ISourceItemViewModel))
                {
                    // We can only reconnect one source item a time, so if more than one is selected, return false
                    return selectedList.Count == 1;
                }
            }

            return false;
        }

        private string GetDropCountMessage(IEnumerable<ISelectableObject> selectedRecords, IDistributionItemViewModel targetItem)
        {
            var dropCount = GetDropCount(selectedRecords, targetItem);
            // A count of zero gets its own message instead of "Drop 0 items".
            if (dropCount != 0)
            {
                string itemString = CustomTreeDragDropHintConverter.GetItemString(dropCount);
                return StringExtensions.FormatUserText("Drop {0} {1} at this location", dropCount, itemString);
            }

            return "No items can be dropped";
        }

        private int GetDropCount(IEnumerable<ISelectableObject> selectedRecords, IDistributionItemViewModel targetItem)
        {
            // A selection made only of distribution items is counted by name; any other selection
            // takes the source-item path.
            return selectedRecords.All(s => s is IDistributionItemViewModel)
                ? GetDroppableDistributionItemsCount(selectedRecords.Cast<IDistributionItemViewModel>(), targetItem)
                : GetDroppableSourceItemsCount(selectedRecords, targetItem);
        }

        private int GetDroppableDistributionItemsCount(IEnumerable<IDistributionItemViewModel> selectedRecords, IDistributionItemViewModel targetItem)
        {
            // FilterDrop's out list is discarded; only the items it returns are counted.
            var droppedItems = targetItem.FilterDrop(
                PluginManager,
                selectedRecords,
                out IEnumerable<string> _);
            // A target without children is treated as empty, so no names conflict.
            var treeItems = targetItem.Children ?? Enumerable.Empty<ITreeNodeViewModel>();
            var droppedNames = droppedItems.Select(x => x.Name).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();

            // Figure out the number of items that can be dropped,
            // taking into account names that already exist in the target.
            var conflicts = treeItems.Select(x => x.Name).Intersect(
                droppedNames,
                StringComparer.OrdinalIgnoreCase);
            // Example: dropped names Foo, foo, Bar give 2 distinct names (case ignored); a child
            // named BAR is 1 conflict, so 2 - 1 = 1 item can be dropped.
            return droppedNames.Length - conflicts.Count();
        }

        private int GetDroppableSourceItemsCount(IEnumerable<ISelectableObject> selectedRecords, IDistributionItemViewModel targetItem)
        {
            // Grouping by AbsolutePath counts a file once even if several selections reach it.
            return GetDroppableSourceItems(selectedRecords, targetItem)
                .GroupBy(t => t.AbsolutePath)
                .Count();
        }

        private IEnumerable<ISourceItemViewModel> GetDroppableSourceItems(IEnumerable<ISelectableObject> selectedRecords, IDistributionItemViewModel targetItem)
        {
            return selectedRecords.Cast<ISourceItemViewModel>().SelectMany(selection => GetDroppableSourceItems(selection, targetItem)).ToList();
        }

        private IEnumerable<ISourceItemViewModel> GetDroppableSourceItems(ISourceItemViewModel selection, IDistributionItemViewModel targetItem)
        {
            // Each node in the selection's flattened subtree is tested together with the top-level
            // selection it came from.
            return PaneUtilities
                .GetFlattenedListOfTreeNodes(selection)
                .Cast<ISourceItemViewModel>()
                .Where(nodeToInsert => targetItem.CanDropItem(PluginManager, selection, nodeToInsert));
        }
    }
}
