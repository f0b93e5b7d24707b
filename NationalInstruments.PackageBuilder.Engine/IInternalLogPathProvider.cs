namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IInternalLogPathProvider
    {
    }
}
