namespace NationalInstruments.PackageBuilder.Engine
{
    public class PluginFailedException
    {
    }
}
