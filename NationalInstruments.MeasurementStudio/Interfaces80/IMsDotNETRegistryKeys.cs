using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// The registry keys of the .NET tools.
    /// </summary>
    [Guid("CF1C82C9-685C-4BA3-BB95-CB6243A85908")]
    public interface IMsDotNETRegistryKeys
    {
        /// <summary>Gets the .NET key.</summary>
        RegistryKey DotNETKey { get; }

        /// <summary>Gets the .NET framework's assembly folders key.</summary>
        RegistryKey DotNETFrameworkAssemblyFoldersRegistryKey { get; }

        /// <summary>Gets the key that holds the licenses.</summary>
        RegistryKey Licenses { get; }

        /// <summary>Gets the key that holds the class libraries.</summary>
        RegistryKey ClassLibraries { get; }
    }
}
