namespace NationalInstruments.PackageBuilder.Engine
{
    public interface ILogEntry
    {
    }
}
