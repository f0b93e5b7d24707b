namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Moves a package's items into the 64-bit target roots when its architecture becomes x64.
    /// </summary>
    public interface ISwapAnyTo64Strategy
    {
    }
}
