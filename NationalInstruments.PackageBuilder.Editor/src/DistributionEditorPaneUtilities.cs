using System;
using System.Linq;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor
{
    public static class DistributionEditorPaneUtilities
    {
        /// <summary>
        /// Gets the path under which the itemToInsert would be inserted given the drop destination path.
        /// Uses root directories to determine the placement of the item to be dropped in the distribution view hierarchy.
        ///
        /// After determining the new path (creating a new distribution item), you must check if it is blocked or allowed by any protected directories
        /// using <see cref="IDropBehaviorOverrides"/>.
        /// </summary>
        /// <param name="itemToInsert">The <see cref="ISourceItemViewModel"/> that would be inserted in Package Builder under the destination path.</param>
        /// <param name="parentMostItem">The <see cref="ISourceItemViewModel"/> at the top of the tree of dragged items. This can either be <paramref name="itemToInsert"/> or an ancestor 
        /// of it.</param>
        /// <param name="dropDestinationPath">The path under which items are being dropped and are to be inserted.</param>
        /// <param name="targetRootDirectoryMapper"><see cref="ITargetRootDirectoryMapper"/> to map physical paths to and from logical paths.</param>
        /// <param name="dropBehaviorOverrides"><see cref="IDropBehaviorOverrides"/> for checking if the specified paths are blocked or allowed by protected directories.</param>
        /// <param name="directoriesToIgnore">Set of directories that are to be ignored during this operation.</param>
        /// <returns>The path under which the item would be inserted.</returns>
        public static string GetPathForNewDistributionItem(ISourceItemViewModel itemToInsert, ISourceItemViewModel parentMostItem, string dropDestinationPath, 
            ITargetRootDirectoryMapper targetRootDirectoryMapper, IDropBehaviorOverrides dropBehaviorOverrides, params TargetRootDirectory[] directoriesToIgnore)
        {
            var sourceBasePath = GetSourceBasePath(parentMostItem);

            // The root directory of the dragged tree's base path is compared with the item's own
            // root to tell whether the item moved into a different structured directory.
            var sourceRootDirectory = targetRootDirectoryMapper.GetRootDirectoryOfPhysicalPath(sourceBasePath, directoriesToIgnore);
            var physicalPath = itemToInsert.AbsolutePath;
            var rootDirectory = targetRootDirectoryMapper.GetRootDirectoryOfPhysicalPath(physicalPath, directoriesToIgnore);
            // A match on the default root counts as having no root directory, so plain paths fall
            // through to the relative placement below.
            var hasRootDirectory = rootDirectory != null && rootDirectory.LogicalName != targetRootDirectoryMapper.DefaultRootDirectory.LogicalName;
            var sameRoot = sourceRootDirectory == rootDirectory;

            // If !sameRoot, must be dragging from another structured directory (<<DebugFiles>> etc.).
            if (hasRootDirectory && !sameRoot && sourceRootDirectory != targetRootDirectoryMapper.DefaultRootDirectory)
            {
                var newPath = targetRootDirectoryMapper.ConvertPhysicalPathToLogicalName(physicalPath);
                if (!BlockedByProtectedDirectory(dropBehaviorOverrides, itemToInsert, parentMostItem, newPath, dropDestinationPath))
                {
                    return newPath;
                }
            }

            if (!IsPathRoot(physicalPath) && sameRoot)
            {
                // This drops the trailing separator, so "C:\Src\Lib\" becomes "C:\Src\Lib" before
                // the walk up the directory levels.
                var outerPath = sourceBasePath.Substring(0, sourceBasePath.Length - 1);
                // Each pass goes up one directory level until the drive root, and the first
                // unblocked level gives the relative path placed under the drop target.
                while (!IsPathRoot(outerPath))
                {
                    if (physicalPath.PathStartsWith(outerPath))
                    {
                        // With outerPath "C:\Src" and item "C:\Src\Lib\a.dll", this gives
                        // "Lib\a.dll"; the +1 skips the separator.
                        var rightPath = physicalPath.Substring(outerPath.Length + 1);
                        var newPath = NiLongPath.Combine(dropDestinationPath, rightPath);
                        if (!BlockedByProtectedDirectory(dropBehaviorOverrides, itemToInsert, parentMostItem, newPath, dropDestinationPath))
                        {
                            return newPath;
                        }
                    }
                    outerPath = NiLongPath.GetDirectoryName(outerPath); // up a level
                }
            }

            // Fallback: the whole path without its root is placed under the drop target.
            var root = NiLongPath.GetPathRoot(physicalPath);
            string insertedPath;
            if (root.PathStartsWith(@"\\"))
            {
                // UNC path
                var index = root.LastIndexOfAny(new[] { NiLongPath.DirectorySeparatorChar, NiLongPath.AltDirectorySeparatorChar }) + 1;
                insertedPath = physicalPath.Substring(index);
            }
            else
            {
                insertedPath = physicalPath.Substring(root.Length);
            }
            return NiLongPath.Combine(dropDestinationPath, insertedPath);
        }

        /// <summary>
        /// Returns the directory above the item, with a trailing separator, or the real ancestor's
        /// directory when the item is virtual.
        /// </summary>
        public static string GetSourceBasePath(ISourceItemViewModel itemToInsert)
        {
            string itemToInsertPhysicalPath;
            if (itemToInsert.IsVirtual)
            {
                // find the first real ancestor...
                itemToInsertPhysicalPath = GetFirstRealAncestor(itemToInsert).AbsolutePath;
            }
            else
            {
                itemToInsertPhysicalPath = itemToInsert.AbsolutePath;
            }

            var parentAbsolutePath = NiLongPath.GetDirectoryName(itemToInsertPhysicalPath);
            // GetDirectoryName returns null for a root path, so a dragged drive root is its own
            // base path.
            if (parentAbsolutePath == null)
            {
                return itemToInsert.AbsolutePath;
            }

            // A drive root already ends in a separator, so none is added; "C:\" stays "C:\".
            if (parentAbsolutePath.Length == 3) // 3 chars in drive portion of path, i.e "C:\"
            {
                return parentAbsolutePath;
            }
            return parentAbsolutePath + NiLongPath.DirectorySeparatorChar;
        }

        public static bool IsDiscoverableDirectory(IDistributionItem dataModelItem)
        {
            if (dataModelItem.SourceItem == null)
                return false;
            return dataModelItem.SourceItem.IsDirectory && dataModelItem.SourceItem.IsDiscoverable;
        }

        public static bool IsUnDiscoverableDirectory(IDistributionItem dataModelItem)
        {
            if (dataModelItem?.SourceItem == null)
                return false;
            return dataModelItem.SourceItem.IsDirectory && !dataModelItem.SourceItem.IsDiscoverable;
        }

        public static bool IsValidDistributionItemReconnection(ISourceItemViewModel sourceItemViewModel, IDistributionItemViewModel distributionItemViewModel)
        {
            // With no directory parent the name check gives null, which counts as a unique name.
            var directoryParentViewModel = distributionItemViewModel?.Parent as IDistributionDirectoryItemViewModel;
            // A source item can be reconnected only if it is present, not already in the
            // distribution, not a discoverable directory, and its name does not clash with its
            // siblings.
            return sourceItemViewModel != null
                   && distributionItemViewModel != null
                   && !sourceItemViewModel.IsMissing
                   && !sourceItemViewModel.IsInDistribution
                   && distributionItemViewModel.Connected == false
                   && sourceItemViewModel.Model != null
                   && !(sourceItemViewModel.Model.IsDirectory
                        && sourceItemViewModel.Model.IsDiscoverable)
                   && string.IsNullOrEmpty(directoryParentViewModel?.ValidateUniqueName(distributionItemViewModel, ((ISelectableObject)sourceItemViewModel).Name));
        }

        private static bool BlockedByProtectedDirectory(IDropBehaviorOverrides dropBehaviorOverrides,
            ISourceItemViewModel itemToInsert, ISourceItemViewModel parentMostItem, string pathForNewDistributionItem, string dropDestinationPath)
        {
            // Items dragged directly are checked by the pre-drag step, so only descendants of the
            // dragged tree are tested here.
            if (parentMostItem.Equals(itemToInsert)) // no need to check if dragging directly, pre-drag check handles that
            {
                return false;
            }
            // A blocked source path dropped into an allowed target is blocked even before the new
            // path is tested.
            if (dropBehaviorOverrides.AllowDrop(dropDestinationPath) && !dropBehaviorOverrides.AllowDrop(itemToInsert.AbsolutePath))
            {
                return true;
            }

            // When the target itself disallows drops, the overrides are not applied and the item
            // is not blocked here.
            if (!dropBehaviorOverrides.AllowDrop(dropDestinationPath))
            {
                return false;
            }

            return !dropBehaviorOverrides.AllowDrop(pathForNewDistributionItem);
        }

        /// <summary>
        /// Walks up the parents past virtual nodes and returns null if there is no real ancestor.
        /// </summary>
        private static ISourceItemViewModel GetFirstRealAncestor(ITreeNodeViewModel item)
        {
            var result = item.Parent as ISourceItemViewModel;
            while (result != null && result.IsVirtual)
            {
                result = result.Parent as ISourceItemViewModel;
            }
            return result;
        }

        private static bool IsPathRoot(string path)
        {
            var root = NiLongPath.GetPathRoot(path);
            return path.PathEquals(root);
        }
    }
}
