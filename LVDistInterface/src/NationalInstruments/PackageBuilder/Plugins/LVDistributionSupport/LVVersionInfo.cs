using System.Runtime.Serialization;

namespace NationalInstruments.PackageBuilder.Plugins.LVDistributionSupport
{
    /// <summary>
    /// The version GetLVVersionsOfVIs.vi reports for one file.
    /// </summary>
    [DataContract]
    public sealed class LVVersionInfo
    {
        [DataMember]
        public string Path { get; private set; }

        [DataMember]
        public string Version { get; private set; }
    }
}
