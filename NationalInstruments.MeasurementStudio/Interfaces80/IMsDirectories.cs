using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The folders of the product and of its host.
    /// </summary>
    [Guid("58443D7F-2E94-4441-9500-7B40A16529CF")]
    public interface IMsDirectories
    {
        string InstallationDirectory { get; }
        string CommonDirectory { get; }
        string VisualStudioEnvironmentDirectory { get; }
        string VisualStudioProductDirectory { get; }
        string ApplicationData { get; }
    }
}
