using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public partial class Solution
    {
        /// <summary>
        /// Adds the paths that are not input items yet as input items and discovers them (the
        /// item the solution already holds for a path becomes the input item), then connects the
        /// distribution items built from the paths found. Returns the new input items.
        /// </summary>
        public async Task<IEnumerable<ISourceItem>> AddDiscoverableItemsAsync(IEnumerable<string> paths, CancellationToken token)
        {
            var newItems = new List<ISourceItem>();
            foreach (var path in paths.Where(path => !IsInputItem(path)))
            {
                var item = GetOrCreateDiscoverableItem(path);
                InputSourceItems.Add(item);
                newItems.Add(item);
            }
            try
            {
                await _builder.DiscoverInputItemsAsync(newItems, SourceItemsSet, token);
            }
            finally
            {
                newItems.ForEach(UpdateConnections);
            }
            return newItems;
        }

        /// <summary>
        /// Adds the folders that are not input items yet as input items whose content is not
        /// discovered. Returns the new input items.
        /// </summary>
        public IEnumerable<ISourceItem> AddUndiscoverableDirectories(IEnumerable<string> directoryPaths)
        {
            var newItems = new List<ISourceItem>();
            foreach (var path in directoryPaths.Where(path => !IsInputItem(path)))
            {
                var item = CreateUndiscoverableDirectory(path);
                InputSourceItems.Add(item);
                SourceItemsSet.Add(item);
                UpdateConnections(item);
                newItems.Add(item);
            }
            return newItems;
        }

        /// <summary>
        /// Connects the distribution items built from the paths of sourceItem and of its
        /// dependents to those items.
        /// </summary>
        public void UpdateConnections(ISourceItem sourceItem)
        {
            Reconnect(sourceItem, sourceItem.AbsolutePath);
        }

        /// <summary>
        /// Removes the input item; the items no other input item leads to leave the solution's
        /// set.
        /// </summary>
        public void DeleteInputItem(ISourceItem sourceItem)
        {
            InputSourceItems.Remove(sourceItem);
            SourceItemsSet.ExceptWith(SourceItemsSet.Except(SourceItemCreator.GetItemsAndDependents(InputSourceItems)).ToList());
        }

        /// <summary>
        /// Puts an input item of the same kind for path in the place of sourceItem and discovers
        /// it. The distribution items built from sourceItem and its dependents are connected to
        /// the items at the same places under path.
        /// </summary>
        public async Task ReassignInputItemAsync(ISourceItem sourceItem, string path, CancellationToken token)
        {
            var index = InputSourceItems.IndexOf(sourceItem);
            DeleteInputItem(sourceItem);
            var isUndiscoverableDirectory = SourceItemCreator.IsUndiscoverableDirectory(sourceItem);
            var newItem = isUndiscoverableDirectory ? CreateUndiscoverableDirectory(path) : GetOrCreateDiscoverableItem(path);
            InputSourceItems.Insert(index, newItem);
            try
            {
                if (isUndiscoverableDirectory)
                {
                    SourceItemsSet.Add(newItem);
                }
                else
                {
                    await _builder.DiscoverInputItemsAsync(new[] { newItem }, SourceItemsSet, token);
                }
            }
            finally
            {
                Reconnect(newItem, sourceItem.AbsolutePath);
            }
        }

        private bool IsInputItem(string path)
        {
            return InputSourceItems.Any(item => item.AbsolutePath.PathEquals(path));
        }

        /// <summary>
        /// The item the solution holds for path (other than an undiscoverable folder), or a new
        /// one that discovery tells what it is.
        /// </summary>
        private ISourceItem GetOrCreateDiscoverableItem(string path)
        {
            return SourceItemsSet.FirstOrDefault(item => item.AbsolutePath.PathEquals(path) && !SourceItemCreator.IsUndiscoverableDirectory(item)) ?? new SourceItem(path, false);
        }

        private SourceItem CreateUndiscoverableDirectory(string path)
        {
            return new SourceItem(path, false) { IsDirectory = true, IsMissing = !_fileSystemAccessor.DirectoryExists(path) };
        }

        /// <summary>
        /// Each distribution item built from a path under oldRootPath is connected to the item of
        /// the same path under root, when root or its dependents hold one.
        /// </summary>
        private void Reconnect(ISourceItem root, string oldRootPath)
        {
            var items = SourceItemCreator.GetItemsAndDependents(new[] { root });
            var distributionItems = Distributions.SelectMany(distribution => distribution.DistributionItems)
                .Where(distributionItem => distributionItem.SourceItem != null && distributionItem.SourceItem.AbsolutePath.PathStartsWith(oldRootPath))
                .ToList();
            foreach (var distributionItem in distributionItems)
            {
                var path = root.AbsolutePath + distributionItem.SourceItem.AbsolutePath.Substring(oldRootPath.TrimEnd('\\', '/').Length);
                if (items.FirstOrDefault(item => item.AbsolutePath.PathEquals(path)) is ISourceItem sourceItem)
                {
                    distributionItem.Reconnect(sourceItem);
                }
            }
        }
    }
}
