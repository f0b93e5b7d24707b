namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// An item placed in a distribution, connected to the source item it is built from.
    /// </summary>
    public interface IDistributionItem : IModelBase
    {
        string DestinationRelativePath { get; set; }

        ISourceItem SourceItem { get; }

        IDistribution OwnerDistribution { get; }

        /// <summary>
        /// False once the item has lost its source item.
        /// </summary>
        bool Connected { get; }

        bool IsDiscoverableDirectory();

        void MoveToDistribution(IDistribution distribution);

        void Reconnect(ISourceItem sourceItem);

        void Delete();
    }
}
