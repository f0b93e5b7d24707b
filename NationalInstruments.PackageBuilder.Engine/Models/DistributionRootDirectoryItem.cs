namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A target root directory shown as the top folder of a distribution; its destination path is
    /// the root's logical name.
    /// </summary>
    public class DistributionRootDirectoryItem : DistributionDirectoryItem, IDistributionRootDirectoryItem
    {
        public DistributionRootDirectoryItem(ITargetRootDirectory targetRootDirectory, IDistribution distribution)
            : base(targetRootDirectory.LogicalName, targetRootDirectory.LogicalName)
        {
            TargetRootDirectory = targetRootDirectory;
            SetOwner(distribution);
        }

        public ITargetRootDirectory TargetRootDirectory { get; }

        public string PhysicalPath => (TargetRootDirectory as RootDirectory)?.PhysicalPath;

        /// <summary>
        /// A root directory suggests no sub-folder.
        /// </summary>
        public string SuggestedPath => null;

        /// <summary>
        /// Null: the tooltip shows PhysicalPath.
        /// </summary>
        public string TooltipHintPath => null;
    }
}
