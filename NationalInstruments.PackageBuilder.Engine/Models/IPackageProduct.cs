namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A product built from a package of the solution.
    /// </summary>
    public interface IPackageProduct : IProduct
    {
        IPackage Package { get; set; }

        bool IncludeNonRequiredRelations { get; set; }
    }
}
