using System.Collections.ObjectModel;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A file or folder of the solution's inputs, with the items it depends on. Discovery sets its
    /// flags.
    /// </summary>
    public class SourceItem : ModelBase, ISourceItem
    {
        private readonly ObservableCollection<ISourceItem> _dependentItems = new ObservableCollection<ISourceItem>();
        private bool _isDirectory;
        private bool _isDiscoverable;
        private bool _isMissing;
        private int _distributionItemCount;
        private bool _isProxyForParentDirectory;

        public SourceItem(string absolutePath, bool isVirtual)
            : base(NiLongPath.GetFileName(absolutePath))
        {
            AbsolutePath = absolutePath;
            IsVirtual = isVirtual;
            DependentItems = new ReadOnlyObservableCollection<ISourceItem>(_dependentItems);
        }

        public string AbsolutePath { get; }

        public ReadOnlyObservableCollection<ISourceItem> DependentItems { get; }

        public bool IsDirectory
        {
            get => _isDirectory;
            set => Set(ref _isDirectory, value);
        }

        public bool IsDiscoverable
        {
            get => _isDiscoverable;
            set => Set(ref _isDiscoverable, value);
        }

        public bool IsVirtual { get; }

        public bool IsMissing
        {
            get => _isMissing;
            set => Set(ref _isMissing, value);
        }

        /// <summary>
        /// True while an item of a distribution is built from this item.
        /// </summary>
        public bool IsInDistribution => _distributionItemCount > 0;

        public bool IsAnyDependentItemInDistribution => SourceItemCreator.GetItemsAndDependents(DependentItems).Any(item => item.IsInDistribution);

        public bool IsProxyForParentDirectory
        {
            get => _isProxyForParentDirectory;
            set => Set(ref _isProxyForParentDirectory, value);
        }

        public void AddDependentItem(ISourceItem item)
        {
            if (!_dependentItems.Contains(item))
            {
                _dependentItems.Add(item);
            }
        }

        /// <summary>
        /// Adds change (1, -1 or 0) to the number of distribution items built from this item.
        /// </summary>
        internal void CountDistributionItem(int change)
        {
            var wasInDistribution = IsInDistribution;
            _distributionItemCount += change;
            if (wasInDistribution != IsInDistribution)
            {
                RaisePropertyChanged(nameof(IsInDistribution));
            }
        }
    }
}
