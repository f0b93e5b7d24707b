/*
 * Declares where the two instrument-driver standards, IVI and VXIplug&play, are installed.
 */
using System.Runtime.InteropServices;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Where the instrument driver standards are installed.
    /// </summary>
    [Guid("F71AA272-4328-4791-86BF-9894DFAC97CA")]
    public interface IMsInstrumentDriverHelper
    {
        /// <summary>
        /// Each standard pairs an IsInstalled flag with directory strings.
        /// </summary>
        bool IviIsInstalled { get; }
        string IviDirectory { get; }
        string IviIncludeDirectory { get; }
        string IviLibDirectory { get; }
        string IviDriverDirectory { get; }
        /// <summary>
        /// Versions are strings here, not System.Version values.
        /// </summary>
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
