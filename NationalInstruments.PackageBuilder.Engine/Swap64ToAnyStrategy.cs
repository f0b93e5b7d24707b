using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The switch from x64 to any (x86): the 64-bit roots go, their items move to the roots of the
    /// same physical paths.
    /// </summary>
    public class Swap64ToAnyStrategy : ArchitectureSwapStrategy, ISwap64ToAnyStrategy
    {
        public Swap64ToAnyStrategy()
            : base(PackageArchitecture.X64, PackageArchitecture.X86)
        {
        }
    }
}
