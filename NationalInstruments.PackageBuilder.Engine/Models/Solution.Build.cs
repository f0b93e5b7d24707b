// Placeholder: [engine-build] (eng-build) replaces this file with the solution's analysis and build.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public partial class Solution
    {
        public IEnumerable<IDistributionGroup> DistributionGroups => throw new NotImplementedException();

        public IDistributionGroup GetDistributionGroup(IDistribution distribution)
        {
            throw new NotImplementedException();
        }

        public Task AnalyzeAsync(IDistributionGroup distributionGroup, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public Task AnalyzeAllDistributionGroupsAsync(CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public Task BuildAllDistributionGroupsAsync(CancellationToken token)
        {
            throw new NotImplementedException();
        }
    }
}
