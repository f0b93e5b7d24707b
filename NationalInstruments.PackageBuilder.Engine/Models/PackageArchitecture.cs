namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// The OS bitness a package supports.
    /// </summary>
    public enum PackageArchitecture
    {
        X86,
        X64
    }
}
