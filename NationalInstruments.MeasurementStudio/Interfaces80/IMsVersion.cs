using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// A version string split into its parts and its usual forms.
    /// </summary>
    [Guid("E472D271-4894-487F-8DCE-0AA2291E131D")]
    public interface IMsVersion
    {
        string MajorVersion { get; }
        string MinorVersion { get; }
        string MaintenanceVersion { get; }
        string BuildNumber { get; }
        string PhaseString { get; }
        string VersionString { get; }
        string ShortVersionString { get; }
        string VersionRegistrySubKey { get; }
        string StringFileInfoVersion { get; }
        string DottedQuartetVersionString { get; }
    }
}
