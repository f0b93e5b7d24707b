namespace NationalInstruments.PackageBuilder.Engine
{
    public static class PublicStrings
    {
    }
}
