using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A move of the items of one target root directory to another.
    /// </summary>
    public class RequiredTargetMove : IRequiredTargetMove
    {
        public RequiredTargetMove(ITargetRootDirectory source, ITargetRootDirectory destination)
        {
            Source = source;
            Destination = destination;
        }

        public ITargetRootDirectory Source { get; }

        public ITargetRootDirectory Destination { get; }
    }
}
