using Microsoft.Win32;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Gives the product's registry key.
    /// </summary>
    public interface IMsRegistryKeys
    {
        RegistryKey RegistryKey { get; }
    }
}
