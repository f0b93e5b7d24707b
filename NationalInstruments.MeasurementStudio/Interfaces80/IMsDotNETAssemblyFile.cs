using System.Reflection;

namespace NationalInstruments.MeasurementStudio.Interfaces80
{
    /// <summary>
    /// An assembly a class library depends on, named by its parts.
    /// </summary>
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
