using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a feed.
    /// </summary>
    public interface IFeedViewModel : ITreeNodeViewModel, IChildNodesSelector
    {
        /// <summary>
        /// Model of the feed.
        /// </summary>
        IFeed Model { get; set; }

        /// <summary>
        /// File system path to the directory where the feed output will be created.
        /// </summary>
        string OutputDirectory { get; }

        /// <summary>
        /// Adds a product from installer media to the feed.
        /// </summary>
        /// <param name="product">The media product to add.</param>
        /// <returns>True if the product was added.</returns>
        bool AddInstallerProduct(IMediaProductViewModel product);

        /// <summary>
        /// Adds a product to the feed.
        /// </summary>
        /// <param name="product">The product to add.</param>
        /// <returns>True if the product was added.</returns>
        bool AddProduct(IProduct product);

        /// <summary>
        /// Removes a product from the feed.
        /// </summary>
        /// <param name="product">The product to remove.</param>
        /// <returns>True if the product was removed.</returns>
        bool RemoveProduct(IProduct product);

        /// <summary>
        /// Adds a product for a package to the feed.
        /// </summary>
        /// <param name="package">The package to add.</param>
        /// <returns>True if the product was added.</returns>
        bool AddPackageProduct(IPackage package);

        /// <summary>
        /// Removes the product of a package from the feed.
        /// </summary>
        /// <param name="package">The package to remove.</param>
        /// <returns>True if the product was removed.</returns>
        bool RemovePackageProduct(IPackage package);

        /// <summary>
        /// Determines whether the feed contains a media product.
        /// </summary>
        /// <param name="product">The media product to look for.</param>
        /// <returns>True if the feed contains the product.</returns>
        bool ContainsProduct(IMediaProductViewModel product);

        /// <summary>
        /// Determines whether the feed contains a product for a package.
        /// </summary>
        /// <param name="package">The package to look for.</param>
        /// <returns>True if the feed contains the package.</returns>
        bool ContainsProduct(IPackage package);
    }
}
