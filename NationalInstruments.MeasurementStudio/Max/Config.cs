using Microsoft.Win32;
using NationalInstruments.MeasurementStudio.Win32;

namespace NationalInstruments.MeasurementStudio.Max
{
    /// <summary>
    /// Where the hardware configuration program is installed.
    /// </summary>
    public static class Config
    {
        private const string RegistryPath = @"SOFTWARE\National Instruments\MAX";
        private const string InstallDirValueName = "InstallDir";

        /// <summary>
        /// Gets the installation folder from the registry; throws an MStudioException when the
        /// program is not installed.
        /// </summary>
        public static string InstallationDirectory
        {
            get { return RegistryUtility.GetStringValue(Registry.LocalMachine, RegistryPath, InstallDirValueName); }
        }
    }
}
