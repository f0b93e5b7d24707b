namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A product by its company and product names, for exclusions by product.
    /// </summary>
    public class CompanyProduct
    {
        public CompanyProduct(string companyName, string productName)
        {
            CompanyName = companyName;
            ProductName = productName;
        }

        public string CompanyName { get; }

        public string ProductName { get; }
    }
}
