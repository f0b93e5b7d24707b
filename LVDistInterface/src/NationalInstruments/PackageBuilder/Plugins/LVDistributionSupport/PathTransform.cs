using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// How staging moved one file of a project, as StageDistribution returns it per project.
    /// </summary>
    [DataContract]
    public sealed class PathTransform
    {
    }
}
