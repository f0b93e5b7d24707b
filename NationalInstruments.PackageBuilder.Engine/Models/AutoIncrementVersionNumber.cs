namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public enum AutoIncrementVersionNumber
    {
    }
}
