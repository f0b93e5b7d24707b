namespace NationalInstruments.PackageBuilder.Engine
{
    public interface ILogDetails
    {
    }
}
