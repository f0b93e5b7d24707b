/*
 * Declares the engine's long-running operations; each one is asynchronous and takes a
 * CancellationToken that can stop it early.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Discovers input items, builds and cleans distribution groups and feeds.
    /// </summary>
    public interface IBuilder
    {
        /// <summary>
        /// solutionSourceItems is an observable set, so any change made to it raises
        /// collection-changed notifications to its listeners.
        /// </summary>
        Task DiscoverInputItemsAsync(IEnumerable<ISourceItem> sourceItems, IObservableSet<ISourceItem> solutionSourceItems, CancellationToken token);

        Task BuildAsync(IDistributionGroup distributionGroup, CancellationToken token);

        Task BuildSolutionAsync(IEnumerable<IDistributionGroup> distributionGroups, IEnumerable<IFeed> feeds, CancellationToken token);

        Task DeployFeedsAsync(IEnumerable<IFeed> feeds, CancellationToken token);

        Task CleanDistributionGroupsAsync(IEnumerable<IDistributionGroup> distributionGroups, CancellationToken token);

        Task CleanFeedsAsync(IEnumerable<IFeed> feeds, CancellationToken token);

        /// <summary>
        /// Takes groups and feeds in one call, where CleanDistributionGroupsAsync and
        /// CleanFeedsAsync each take one kind.
        /// </summary>
        Task CleanDistributionGroupsAndFeedsAsync(IEnumerable<IDistributionGroup> distributionGroups, IEnumerable<IFeed> feeds, CancellationToken token);
    }
}
