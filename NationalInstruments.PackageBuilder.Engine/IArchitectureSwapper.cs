namespace NationalInstruments.PackageBuilder.Engine
{
    public interface IArchitectureSwapper
    {
    }
}
