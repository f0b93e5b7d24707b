namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A folder in a distribution.
    /// </summary>
    public interface IDistributionDirectoryItem : IDistributionItem
    {
    }
}
