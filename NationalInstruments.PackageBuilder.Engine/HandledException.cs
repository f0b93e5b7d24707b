namespace NationalInstruments.PackageBuilder.Engine
{
    public class HandledException
    {
    }
}
