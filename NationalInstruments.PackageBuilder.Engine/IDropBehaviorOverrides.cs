namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IDropBehaviorOverrides
    {
    }
}
