using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// Packed project library settings sent to the support VIs within BuildOptions.
    /// </summary>
    [DataContract]
    public class PPLOptions
    {
    }
}
