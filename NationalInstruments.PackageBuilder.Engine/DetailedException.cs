namespace NationalInstruments.PackageBuilder.Engine
{
    public class DetailedException
    {
    }
}
