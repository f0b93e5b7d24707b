using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A move of the items of one target root directory to another, required to honor a
    /// requested move.
    /// </summary>
    public interface IRequiredTargetMove
    {
        ITargetRootDirectory Source { get; }

        ITargetRootDirectory Destination { get; }
    }
}
