using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Works out what changes in a package when its architecture is switched: the target roots to
    /// add and remove and the moves between them.
    /// </summary>
    public interface IArchitectureSwapper
    {
        PackageArchitecture Architecture { get; set; }

        IEnumerable<ITargetRootDirectory> TargetsToAdd { get; }

        IEnumerable<ITargetRootDirectory> TargetsToRemove { get; }

        IEnumerable<IRequiredTargetMove> RequiredMoves { get; }
    }
}
