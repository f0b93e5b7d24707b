namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IEnvironmentAccessor
    {
    }
}
