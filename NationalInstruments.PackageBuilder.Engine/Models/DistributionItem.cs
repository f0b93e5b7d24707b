namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// An item of a distribution at its destination path (under a target root's logical name).
    /// </summary>
    public abstract class DistributionItem : ModelBase, IDistributionItem
    {
        private string _destinationRelativePath;
        private ISourceItem _sourceItem;
        private IDistribution _ownerDistribution;

        protected DistributionItem(string name, string destinationRelativePath, ISourceItem sourceItem)
            : base(name)
        {
            _destinationRelativePath = destinationRelativePath;
            _sourceItem = sourceItem;
        }

        public string DestinationRelativePath
        {
            get => _destinationRelativePath;
            set => Set(ref _destinationRelativePath, value);
        }

        public ISourceItem SourceItem
        {
            get => _sourceItem;
            private set
            {
                if (Set(ref _sourceItem, value))
                {
                    RaisePropertyChanged(nameof(Connected));
                }
            }
        }

        public IDistribution OwnerDistribution => _ownerDistribution;

        /// <summary>
        /// An item built from a source item is connected while that item is found on disk; one
        /// with no source item (a folder, a shortcut) always is.
        /// </summary>
        public virtual bool Connected => SourceItem == null || !SourceItem.IsMissing;

        public virtual bool IsDiscoverableDirectory()
        {
            return SourceItem != null && SourceItem.IsDirectory && SourceItem.IsDiscoverable;
        }

        public void MoveToDistribution(IDistribution distribution)
        {
            if (_ownerDistribution == distribution)
            {
                return;
            }
            _ownerDistribution?.DistributionItems.Remove(this);
            SetOwner(distribution);
            if (distribution != null && !distribution.DistributionItems.Contains(this))
            {
                distribution.DistributionItems.Add(this);
            }
        }

        public void Reconnect(ISourceItem sourceItem)
        {
            var held = OwnerDistribution == null ? 0 : 1;
            (SourceItem as SourceItem)?.CountDistributionItem(-held);
            SourceItem = sourceItem;
            (sourceItem as SourceItem)?.CountDistributionItem(held);
        }

        public void Delete()
        {
            _ownerDistribution?.DistributionItems.Remove(this);
            SetOwner(null);
        }

        /// <summary>
        /// The source item counts the item while a distribution holds it.
        /// </summary>
        internal void SetOwner(IDistribution distribution)
        {
            if (_ownerDistribution != distribution)
            {
                (SourceItem as SourceItem)?.CountDistributionItem((distribution == null ? 0 : 1) - (_ownerDistribution == null ? 0 : 1));
                _ownerDistribution = distribution;
                RaisePropertyChanged(nameof(OwnerDistribution));
            }
        }
    }
}
