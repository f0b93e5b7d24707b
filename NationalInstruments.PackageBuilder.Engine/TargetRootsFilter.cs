using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Keeps the target root directories that exist on the given architecture.
    /// </summary>
    public class TargetRootsFilter : ITargetRootsFilter
    {
        private readonly string _architecture;

        /// <summary>
        /// architecture is a PackageArchitecture name.
        /// </summary>
        public TargetRootsFilter(string architecture)
        {
            _architecture = architecture;
        }

        public bool Filter(object item)
        {
            return item is ITargetRootDirectory root && root.IsVisibleOn(_architecture);
        }
    }
}
