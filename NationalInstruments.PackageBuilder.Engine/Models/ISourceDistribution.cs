namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public interface ISourceDistribution
    {
    }
}
