namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A target root directory shown as a folder of a distribution.
    /// </summary>
    public interface IDistributionRootDirectoryItem : IDistributionDirectoryItem
    {
        ITargetRootDirectory TargetRootDirectory { get; }

        string PhysicalPath { get; }

        string SuggestedPath { get; }

        /// <summary>
        /// The path shown in the tooltip, when it differs from PhysicalPath.
        /// </summary>
        string TooltipHintPath { get; }
    }
}
