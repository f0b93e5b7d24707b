namespace NationalInstruments.PackageBuilder.Engine
{
    public interface ILogDetailData
    {
    }
}
