namespace NationalInstruments.PackageBuilder.Engine
{
    public class CompanyProduct
    {
    }
}
