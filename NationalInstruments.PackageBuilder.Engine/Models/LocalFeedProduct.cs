namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package of the solution published to a feed.
    /// </summary>
    public class LocalFeedProduct : PackageProduct, ILocalFeedProduct
    {
        public LocalFeedProduct(IPackage package)
            : base(package)
        {
        }
    }
}
