namespace NationalInstruments.PackageBuilder.Engine
{
    public class PackageNameAndArchitectureComparer
    {
    }
}
