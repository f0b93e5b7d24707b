using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A switch from one architecture to the other. The roots that exist only on the new
    /// architecture are added, those that exist only on the old one are removed, and the items of
    /// each removed root move to the root of the new architecture that stands for the same physical
    /// path. A removed root with no such root has no move.
    /// </summary>
    public abstract class ArchitectureSwapStrategy : IArchitectureSwapStrategy
    {
        private readonly PackageArchitecture _from;
        private readonly PackageArchitecture _to;

        protected ArchitectureSwapStrategy(PackageArchitecture from, PackageArchitecture to)
        {
            _from = from;
            _to = to;
        }

        public IEnumerable<ITargetRootDirectory> GetTargetsToAdd(IEnumerable<TargetRootDirectory> rootDirectories)
        {
            return rootDirectories.Where(root => root.IsVisibleOn(_to) && !root.IsVisibleOn(_from)).ToList();
        }

        public IEnumerable<ITargetRootDirectory> GetTargetsToRemove(IEnumerable<TargetRootDirectory> rootDirectories)
        {
            return GetLeavingRoots(rootDirectories).ToList();
        }

        public IEnumerable<IRequiredTargetMove> GetRequiredMoves(IEnumerable<TargetRootDirectory> rootDirectories)
        {
            var newRoots = rootDirectories.Where(root => root.IsVisibleOn(_to)).ToList();
            return (from source in GetLeavingRoots(rootDirectories)
                    let destination = newRoots.FirstOrDefault(root => root.PhysicalPath.PathEquals(source.PhysicalPath))
                    where destination != null
                    select (IRequiredTargetMove)new RequiredTargetMove(source, destination)).ToList();
        }

        private IEnumerable<TargetRootDirectory> GetLeavingRoots(IEnumerable<TargetRootDirectory> rootDirectories)
        {
            return rootDirectories.Where(root => root.IsVisibleOn(_from) && !root.IsVisibleOn(_to));
        }
    }
}
