namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A package product in a local repository.
    /// </summary>
    public interface ILocalFeedProduct : IPackageProduct
    {
    }
}
