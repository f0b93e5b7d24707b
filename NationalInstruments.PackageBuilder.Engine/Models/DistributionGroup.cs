/*
 * Holds the distributions built together. ToList copies the sequence once, so later changes to the
 * given collection don't change the group.
 */
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The distributions that are built together.
    /// </summary>
    public class DistributionGroup : IDistributionGroup
    {
        public DistributionGroup(IEnumerable<IDistribution> distributions)
        {
            Distributions = distributions.ToList();
        }

        public IReadOnlyList<IDistribution> Distributions { get; }
    }
}
