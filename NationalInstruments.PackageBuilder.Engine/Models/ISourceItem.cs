using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A file or folder found by discovery, with the items it depends on.
    /// </summary>
    public interface ISourceItem : IModelBase
    {
        string AbsolutePath { get; }

        ReadOnlyObservableCollection<ISourceItem> DependentItems { get; }

        bool IsDirectory { get; }

        bool IsDiscoverable { get; }

        /// <summary>
        /// True for an item that stands for a path rather than for a file found on disk.
        /// </summary>
        bool IsVirtual { get; }

        bool IsMissing { get; }

        bool IsInDistribution { get; }

        bool IsAnyDependentItemInDistribution { get; }

        /// <summary>
        /// True for the item that stands for its parent folder.
        /// </summary>
        bool IsProxyForParentDirectory { get; }

        void AddDependentItem(ISourceItem item);
    }
}
