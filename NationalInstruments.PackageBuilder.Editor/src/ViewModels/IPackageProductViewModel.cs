using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a product holding a package.
    /// </summary>
    public interface IPackageProductViewModel : IProductViewModel
    {
        /// <summary>
        /// Package of the product.
        /// </summary>
        IPackage Package { get; set; }
    }
}
