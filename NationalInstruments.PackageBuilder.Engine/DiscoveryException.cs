namespace NationalInstruments.PackageBuilder.Engine
{
    public class DiscoveryException
    {
    }
}
