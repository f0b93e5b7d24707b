namespace NationalInstruments.PackageBuilder.Engine
{
    public class CommandLineParameter
    {
    }
}
