namespace NationalInstruments.PackageBuilder.Engine
{
    public class TargetRootDirectory
    {
    }
}
