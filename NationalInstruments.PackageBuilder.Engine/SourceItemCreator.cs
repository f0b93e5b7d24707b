using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The source items of one discovery, one per path. The item the solution already holds for
    /// a path is taken over, so what refers to it stays connected; an undiscoverable folder is
    /// not, as discovery does not go into it. Each item referenced is told again whether it is a
    /// folder, whether it is missing and whether it is discoverable (a folder, or a file a plugin
    /// discovers).
    /// </summary>
    internal class SourceItemCreator : ISourceItemCreator
    {
        private readonly Dictionary<string, ISourceItem> _knownItems = new Dictionary<string, ISourceItem>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, ISourceItem> _items = new Dictionary<string, ISourceItem>(StringComparer.OrdinalIgnoreCase);
        private readonly IFileSystemAccessor _fileSystemAccessor;
        private readonly IPluginService _pluginService;

        /// <summary>
        /// knownItems are the solution's items, the first for a path taken over.
        /// </summary>
        public SourceItemCreator(IEnumerable<ISourceItem> knownItems, IFileSystemAccessor fileSystemAccessor, IPluginService pluginService)
        {
            foreach (var item in knownItems.Where(item => !IsUndiscoverableDirectory(item)))
            {
                if (!_knownItems.ContainsKey(item.AbsolutePath))
                {
                    _knownItems.Add(item.AbsolutePath, item);
                }
            }
            _fileSystemAccessor = fileSystemAccessor;
            _pluginService = pluginService;
        }

        /// <summary>
        /// The items referenced in this discovery.
        /// </summary>
        public IEnumerable<ISourceItem> Items => _items.Values;

        public bool SourceItemExists(string path)
        {
            return _items.ContainsKey(path);
        }

        public ISourceItem GetOrCreateItemReference(string path, bool isVirtual)
        {
            if (_items.TryGetValue(path, out var item))
            {
                return item;
            }
            item = _knownItems.TryGetValue(path, out var knownItem) ? knownItem : new SourceItem(path, isVirtual);
            if (item is SourceItem sourceItem && !sourceItem.IsVirtual)
            {
                sourceItem.IsMissing = !_fileSystemAccessor.PathExists(path);
                if (!sourceItem.IsMissing)
                {
                    sourceItem.IsDirectory = _fileSystemAccessor.IsDirectory(path);
                }
                sourceItem.IsDiscoverable = sourceItem.IsDirectory || _pluginService.IsFileDiscoverable(path, out _);
            }
            _items.Add(path, item);
            return item;
        }

        /// <summary>
        /// A folder whose content is not discovered.
        /// </summary>
        public static bool IsUndiscoverableDirectory(ISourceItem item)
        {
            return item.IsDirectory && !item.IsDiscoverable;
        }

        /// <summary>
        /// The items and, at any depth, the items they depend on, each once.
        /// </summary>
        public static HashSet<ISourceItem> GetItemsAndDependents(IEnumerable<ISourceItem> items)
        {
            return new HashSet<ISourceItem>(items.GetUniqueTreeNodes(item => item.DependentItems));
        }
    }
}
