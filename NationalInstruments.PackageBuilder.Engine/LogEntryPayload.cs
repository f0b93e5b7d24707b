namespace NationalInstruments.PackageBuilder.Engine
{
    public class LogEntryPayload
    {
    }
}
