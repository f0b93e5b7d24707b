namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IBuilder
    {
    }
}
