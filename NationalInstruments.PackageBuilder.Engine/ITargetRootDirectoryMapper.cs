namespace NationalInstruments.PackageBuilder.Engine
{
    public interface ITargetRootDirectoryMapper
    {
    }
}
