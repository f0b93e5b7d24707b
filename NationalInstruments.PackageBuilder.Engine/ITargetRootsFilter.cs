namespace NationalInstruments.PackageBuilder.Engine
{
    public interface ITargetRootsFilter
    {
    }
}
