using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Works out, among the target root directories, what changes when a package switches from one
    /// architecture to the other.
    /// </summary>
    public interface IArchitectureSwapStrategy
    {
        IEnumerable<ITargetRootDirectory> GetTargetsToAdd(IEnumerable<TargetRootDirectory> rootDirectories);

        IEnumerable<ITargetRootDirectory> GetTargetsToRemove(IEnumerable<TargetRootDirectory> rootDirectories);

        IEnumerable<IRequiredTargetMove> GetRequiredMoves(IEnumerable<TargetRootDirectory> rootDirectories);
    }
}
