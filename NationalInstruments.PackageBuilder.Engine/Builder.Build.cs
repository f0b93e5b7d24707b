// Placeholder: [engine-build] (eng-build) replaces this file with the build and clean of distribution groups.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    public partial class Builder
    {
        public Task BuildAsync(IDistributionGroup distributionGroup, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public Task CleanDistributionGroupsAsync(IEnumerable<IDistributionGroup> distributionGroups, CancellationToken token)
        {
            throw new NotImplementedException();
        }
    }
}
