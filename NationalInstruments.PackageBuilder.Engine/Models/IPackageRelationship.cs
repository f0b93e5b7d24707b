namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public interface IPackageRelationship
    {
    }
}
