using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A solution: its input items, distributions and feeds.
    /// </summary>
    public interface ISolution : IModelBase
    {
        string SaveLocation { get; }

        ObservableCollection<ISourceItem> InputSourceItems { get; }

        ObservableCollection<IDistribution> Distributions { get; }

        ObservableCollection<IFeed> Feeds { get; }

        IEnumerable<IDistributionGroup> DistributionGroups { get; }

        /// <summary>
        /// Every source item of the solution, once each.
        /// </summary>
        IObservableSet<ISourceItem> SourceItemsSet { get; }

        IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }

        Task<IEnumerable<ISourceItem>> AddDiscoverableItemsAsync(IEnumerable<string> paths, CancellationToken token);

        IEnumerable<ISourceItem> AddUndiscoverableDirectories(IEnumerable<string> directoryPaths);

        /// <summary>
        /// Reconnects the distribution items built from sourceItem.
        /// </summary>
        void UpdateConnections(ISourceItem sourceItem);

        void DeleteInputItem(ISourceItem sourceItem);

        /// <summary>
        /// Points the input item at another path and discovers it there.
        /// </summary>
        Task ReassignInputItemAsync(ISourceItem sourceItem, string path, CancellationToken token);

        void AddDistribution(IDistribution distribution);

        void DeleteFeed(IFeed feed);

        /// <summary>
        /// The group the distribution is built in.
        /// </summary>
        IDistributionGroup GetDistributionGroup(IDistribution distribution);

        Task AnalyzeAsync(IDistributionGroup distributionGroup, CancellationToken token);

        Task AnalyzeAllDistributionGroupsAsync(CancellationToken token);

        Task BuildAllDistributionGroupsAsync(CancellationToken token);
    }
}
