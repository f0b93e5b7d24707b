namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IDirectoryManager
    {
    }
}
