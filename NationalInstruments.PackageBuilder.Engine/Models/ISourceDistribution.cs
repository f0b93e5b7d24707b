namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A distribution that exists as source only.
    /// </summary>
    public interface ISourceDistribution : IDistribution
    {
    }
}
