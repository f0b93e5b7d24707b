using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The switch from any (x86) to x64: the 64-bit roots come; roots that exist on x86 only go,
    /// their items moving to the roots of the same physical paths.
    /// </summary>
    public class SwapAnyTo64Strategy : ArchitectureSwapStrategy, ISwapAnyTo64Strategy
    {
        public SwapAnyTo64Strategy()
            : base(PackageArchitecture.X86, PackageArchitecture.X64)
        {
        }
    }
}
