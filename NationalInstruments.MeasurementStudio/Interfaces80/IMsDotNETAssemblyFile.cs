using System.Runtime.InteropServices;
using System.Reflection;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// An assembly a class library depends on, named by its parts.
    /// </summary>
    [Guid("FD48F401-D445-4F58-B3EE-5E3A12ECCFE5")]
    public interface IMsDotNETAssemblyFile
    {
        string Name { get; }
        string Version { get; }
        string Culture { get; }
        string PublicKeyToken { get; }
        AssemblyName AssemblyName { get; }
        string FullName { get; }
    }
}
