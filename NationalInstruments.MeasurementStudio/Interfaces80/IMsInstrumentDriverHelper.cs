namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Where the instrument driver standards are installed.
    /// </summary>
    public interface IMsInstrumentDriverHelper
    {
        bool IviIsInstalled { get; }
        string IviDirectory { get; }
        string IviIncludeDirectory { get; }
        string IviLibDirectory { get; }
        string IviDriverDirectory { get; }
        string NIIviCompliancePackageVersion { get; }
        string NIIviVersion { get; }
        bool VxiPnpIsInstalled { get; }
        string VxiPnpDirectory { get; }
        string VxiPnpKBaseDirectory { get; }
        string VxiPnpLibDirectory { get; }
        string VxiPnpIncludeDirectory { get; }
        string VxiPnpPathEnvironmentVariable { get; }
    }
}
