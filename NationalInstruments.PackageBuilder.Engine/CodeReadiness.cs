namespace NationalInstruments.PackageBuilder.Engine
{
    public enum CodeReadiness
    {
    }
}
