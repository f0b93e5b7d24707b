using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// The path of one top-level item of a distribution, sent to StageDistribution.
    /// </summary>
    [DataContract]
    public sealed class TopLevelItemPath
    {
    }
}
