namespace NationalInstruments.PackageBuilder.Engine
{
    public interface ISolutionProvider
    {
    }
}
