namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public interface IDistribution
    {
    }
}
