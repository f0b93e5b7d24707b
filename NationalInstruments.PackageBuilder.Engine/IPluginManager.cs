namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IPluginManager
    {
    }
}
