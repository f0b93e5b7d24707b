namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public class PackageRelationship
    {
    }
}
