// Placeholder: [engine-feeds] (eng-feeds) replaces this file with the deploy and clean of feeds and the solution build.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    public partial class Builder
    {
        public Task DeployFeedsAsync(IEnumerable<IFeed> feeds, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public Task CleanFeedsAsync(IEnumerable<IFeed> feeds, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public Task CleanDistributionGroupsAndFeedsAsync(IEnumerable<IDistributionGroup> distributionGroups, IEnumerable<IFeed> feeds, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public Task BuildSolutionAsync(IEnumerable<IDistributionGroup> distributionGroups, IEnumerable<IFeed> feeds, CancellationToken token)
        {
            throw new NotImplementedException();
        }
    }
}
