namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Moves a package's items out of the 64-bit target roots when its architecture becomes any (x86).
    /// </summary>
    public interface ISwap64ToAnyStrategy : IArchitectureSwapStrategy
    {
    }
}
