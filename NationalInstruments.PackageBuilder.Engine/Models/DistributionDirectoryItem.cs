namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A folder of a distribution.
    /// </summary>
    public class DistributionDirectoryItem : DistributionItem, IDistributionDirectoryItem
    {
        public DistributionDirectoryItem(string name, string destinationRelativePath)
            : base(name, destinationRelativePath, null)
        {
        }

        /// <summary>
        /// A copy of other, in no distribution.
        /// </summary>
        public DistributionDirectoryItem(IDistributionDirectoryItem other)
            : this(other.Name, other.DestinationRelativePath)
        {
        }
    }
}
