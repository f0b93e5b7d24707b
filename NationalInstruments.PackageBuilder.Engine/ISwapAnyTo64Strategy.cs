namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Moves a package's items out of the target roots that do not exist on x64 when its
    /// architecture becomes x64.
    /// </summary>
    public interface ISwapAnyTo64Strategy : IArchitectureSwapStrategy
    {
    }
}
