using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Provides an extension method for IDistributionItemViewModels to enable checking if they can be dropped in a particular parent.
    /// </summary>
    public static class IDistributionItemViewModelExtensions
    {
        /// <summary>
        /// Indicates whether the dragged over item can be dropped into the <paramref name="targetItem"/>.
        /// </summary>
        /// <param name="targetItem">The directory to inspect for potential Drop.</param>
        /// <param name="parentMostDropItem">The parent-most item to be dropped.</param>
        /// <param name="nodeToInsert">
        /// The node to be dropped, which may not be the same as the <paramref name="parentMostDropItem"/>.
        /// This parameter is critical to support “auto-expansion” cases, where the <paramref name="parentMostDropItem"/> has “children” to be dragged and dropped as well, due to the relationships for indexing.
        /// </param>
        /// <param name="pluginManager">The plugin manager.</param>
        /// <returns>
        /// True if it can be dropped; otherwise false.
        /// </returns>
        public static bool CanDropItem(this IDistributionItemViewModel targetItem, IPluginManager pluginManager, ISourceItemViewModel parentMostDropItem, ISourceItemViewModel nodeToInsert)
        {
            // With no items already dropped, every failure reason is reported.
            return CanDropItem(targetItem, pluginManager, parentMostDropItem, nodeToInsert, Enumerable.Empty<IDistributionItem>(), out _);
        }

        /// <summary>
        /// Indicates whether the dragged over item can be dropped into the <paramref name="targetItem"/>.
        /// </summary>
        /// <param name="targetItem">The directory to inspect for potential Drop.</param>
        /// <param name="parentMostDropItem">The parent-most item to be dropped.</param>
        /// <param name="nodeToInsert">
        /// The node to be dropped, which may not be the same as the <paramref name="parentMostDropItem"/>.
        /// This parameter is critical to support “auto-expansion” cases, where the <paramref name="parentMostDropItem"/> has “children” to be dragged and dropped as well, due to the relationships for indexing.
        /// </param>
        /// <param name="alreadyDroppedItems">The items already dropped.</param>
        /// <param name="dropFailReason">If this can't be dropped, contains the reason in a user-consumable message.</param>
        /// <param name="pluginManager">The plugin manager.</param>
        /// <returns>
        /// True if it can be dropped; otherwise false.
        /// </returns>
        public static bool CanDropItem(this IDistributionItemViewModel targetItem, IPluginManager pluginManager, ISourceItemViewModel parentMostDropItem, ISourceItemViewModel nodeToInsert,
            IEnumerable<IDistributionItem> alreadyDroppedItems, out string dropFailReason)
        {
            //Get the parent target directory path in the Distribution.
            var destinationPath = targetItem.DestinationPath;

            //Generate a new path for the dropped item
            var newItemPath = nodeToInsert.GetPathForNewDistributionItem(destinationPath, parentMostDropItem);

            return CanDropItem(targetItem, pluginManager, nodeToInsert, newItemPath, alreadyDroppedItems, out dropFailReason);
        }

        /// <summary>
        /// Indicates whether the dragged over item can be dropped into the <paramref name="targetItem"/>.
        /// </summary>
        /// <param name="targetItem">The directory to inspect for potential Drop.</param>
        /// <param name="destinationPath">The destination path of the item in the distribution</param>
        /// <param name="nodeToInsert">The node to be dropped.</param>
        /// <param name="alreadyDroppedItems">The items already dropped.</param>
        /// <param name="dropFailReason">If this can't be dropped, contains the reason in a user-consumable message.</param>
        /// <param name="pluginManager">The plugin manager.</param>
        /// <returns>
        /// True if it can be dropped; otherwise false.
        /// </returns>
        public static bool CanDropItem(this IDistributionItemViewModel targetItem, IPluginManager pluginManager, ISourceItemViewModel nodeToInsert,
            string destinationPath, IEnumerable<IDistributionItem> alreadyDroppedItems, out string dropFailReason)
        {
            var owningDistribution = targetItem.Model.OwnerDistribution;
            dropFailReason = null;

            // Virtual nodes are refused without a reason, so the user sees no message for them.
            if (nodeToInsert.IsVirtual)
                return false;

            if (nodeToInsert.IsMissing)
            {
                dropFailReason = "{0} cannot be found on disk".FormatUserText(nodeToInsert.AbsolutePath);
                return false;
            }

            //Can't drop distribution items
            if (nodeToInsert.IsInDistribution)
            {
                // No message is given when this source item was placed earlier in the same drop,
                // so one multi-item drop does not report its own items.
                if (!alreadyDroppedItems.Select(x => x.SourceItem).Contains(nodeToInsert.Model))
                {
                    dropFailReason = "{0} is already in a package".FormatUserText(nodeToInsert.AbsolutePath);
                }
                return false;
            }

            // This runs after the IsInDistribution check, so nodes that are already in a package
            // still report that reason even without a model.
            if (nodeToInsert.Model == null)
                return false;

            // Matching is by destination path alone, so an item of any kind at that path blocks
            // the drop.
            var matchingPreExisting = FindMatchingPreExistingItem(destinationPath, owningDistribution.DistributionItems);

            // We can still "drop" the item if it auto-indexes due to some UI "quirk"
            // Basically the MDF is where there is an implied source folder so that things like the Installer or .Net project can be set in the system directory with no partners.
            if (matchingPreExisting != null && !(nodeToInsert.Model.IsDirectory && nodeToInsert.Model.IsDiscoverable && matchingPreExisting.SourceItem == null))
            {
                // An item created earlier in this same drop blocks it silently, so the user gets
                // no duplicate message.
                if (!alreadyDroppedItems.Contains(matchingPreExisting))
                {
                    dropFailReason = "{0} has a matching item already in a package".FormatUserText(nodeToInsert.AbsolutePath);
                }
                return false;
            }

            // We can’t drop into an explicitly specified undiscoverable ancestor directory.
            if (DestinationIsUnDiscoverableDirectory(destinationPath, owningDistribution.DistributionItems))
            {
                dropFailReason = "{0} cannot be added to an undiscoverable directory".FormatUserText(nodeToInsert.AbsolutePath);
                return false;
            }
            
            // Plug-ins receive the containing directory's path, not the new item's path.
            var containingDirectoryRelativePath = targetItem.DestinationPath;
            if (!pluginManager.CanDropNode(owningDistribution, containingDirectoryRelativePath, nodeToInsert.Model, out var failureReason))
            {
                dropFailReason = failureReason;
                return false;
            }
                
            return true;
        }

        /// <summary>
        /// Returns true if there are any distribution items with a destinationPath equal to the given destinationPath
        /// </summary>
        /// <param name="destinationPath">An absolute path presumed to be a child of the distribution root directory</param>
        /// <param name="distributionItems">Distribution model</param>
        /// <returns>A distribution item whose destinationPath is equal to the given <paramref name="destinationPath"/> or null if no such item exists.</returns>
        private static IDistributionItem FindMatchingPreExistingItem(string destinationPath, IEnumerable<IDistributionItem> distributionItems)
        {
            // A null item list means no match.
            return distributionItems?.FirstOrDefault(item => item.DestinationRelativePath.PathEquals(destinationPath));
        }

        private static bool DestinationIsUnDiscoverableDirectory(string destinationPath, IEnumerable<IDistributionItem> distributionItems)
        {
            // Only the nearest ancestor beyond the direct parent is checked; an undiscoverable
            // direct parent does not block the drop here.
            return DistributionEditorPaneUtilities.IsUnDiscoverableDirectory(
                FindClosestAncestor(destinationPath, distributionItems));
        }

        /// <summary>
        /// Returns the distribution item that is the closest ancestor to the item at the given destinationPath (but not a direct parent).
        /// The destination item in the distribution may or may not exist.
        /// </summary>
        /// <param name="destinationPath">An absolute path presumed to be a descendant of the distribution root directory.</param>
        /// <param name="distributionItems">The distribution model.</param>
        /// <returns>The closest ancestor of the destination item or null if no such ancestor exists.</returns>
        private static IDistributionItem FindClosestAncestor(string destinationPath, IEnumerable<IDistributionItem> distributionItems)
        {
            if (distributionItems == null)
                return null;

            IDistributionItem closest = null;
            foreach (var model in distributionItems)
            {
                if (string.IsNullOrEmpty(model.DestinationRelativePath))
                    continue;

                // This is a plain prefix test, so "App" also matches "Application\x"; it is
                // case-insensitive like Windows paths.
                if (destinationPath.StartsWith(model.DestinationRelativePath, System.StringComparison.OrdinalIgnoreCase))
                {
                    var destinationDir = NiLongPath.GetDirectoryName(destinationPath);
                    var ancestorDir = NiLongPath.GetDirectoryName(model.DestinationRelativePath);

                    // Items in the same directory as the destination, including the direct
                    // parent's siblings and the item itself, are skipped.
                    if (!destinationDir.PathEquals(ancestorDir))
                    {
                        // The longest matching path is the deepest ancestor, so it wins.
                        if (closest == null || model.DestinationRelativePath.Length > closest.DestinationRelativePath.Length)
                        {
                            closest = model;
                        }
                    }
                }
            }
            return closest;
        }

        /// <summary>
        /// Returns the distribution items that can be dropped.
        /// </summary>
        /// <param name="targetItem">The node to inspect for potential Drop.</param>
        /// <param name="draggedItems">The items to be dropped.</param>
        /// <param name="dropFailReasons">Reasons why the nodes could not be dropped</param>
        /// <param name="pluginManager">The plugin manager.</param>
        /// <returns>
        /// List of items which can be dropped; otherwise an empty collection.
        /// </returns>
        public static IEnumerable<IDistributionItemViewModel> FilterDrop(this IDistributionItemViewModel targetItem,
            IPluginManager pluginManager,IEnumerable<IDistributionItemViewModel> draggedItems, out IEnumerable<string> dropFailReasons)
        {
            var owningDistribution = targetItem.Model.OwnerDistribution;

            IEnumerable<IDistributionItem> distributionItems = draggedItems.Select(i => i.Model);
            distributionItems = pluginManager.FilterDrop(owningDistribution, targetItem.Model, distributionItems,
                out var failureReasons);
            dropFailReasons = failureReasons;

            // Each plug-in may remove items, and the remaining models are mapped back to their
            // dragged view models by reference.
            return distributionItems.Select(i => 
                draggedItems.FirstOrDefault(d => d.Model == i));
        }
    }
}
