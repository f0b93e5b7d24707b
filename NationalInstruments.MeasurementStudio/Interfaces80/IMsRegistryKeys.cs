using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// Gives the product's registry key.
    /// </summary>
    [Guid("CBAF095B-4BA2-45B0-BF99-B92FC0AE1FA3")]
    public interface IMsRegistryKeys
    {
        RegistryKey RegistryKey { get; }
    }
}
