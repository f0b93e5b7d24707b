namespace NationalInstruments.PackageBuilder.Engine
{
    public interface ISourceRootDirectoryMapper
    {
    }
}
