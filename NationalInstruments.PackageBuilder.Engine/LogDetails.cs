namespace NationalInstruments.PackageBuilder.Engine
{
    public class LogDetails
    {
    }
}
