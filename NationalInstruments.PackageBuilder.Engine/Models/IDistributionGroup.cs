using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The distributions that are built together.
    /// </summary>
    public interface IDistributionGroup
    {
        IReadOnlyList<IDistribution> Distributions { get; }
    }
}
