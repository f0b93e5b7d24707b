namespace NationalInstruments.PackageBuilder.Engine
{
    public class RootDirectory
    {
    }
}
