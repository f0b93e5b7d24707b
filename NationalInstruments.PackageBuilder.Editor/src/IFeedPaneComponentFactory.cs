using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Factory for creating dependencies used in the  Feed Pane
    /// Not currently testable without using an autofac DI container.
    /// </summary>
    public interface IFeedPaneComponentFactory
    {
        /// <summary>
        /// Creates a new Feed.
        /// </summary>
        /// <param name="feedType">Type of feed to create.</param>
        /// <param name="name">Name of new feed</param>
        IFeed CreateFeed(Type feedType, string name);

        /// <summary>
        /// Creates a new Product for a given feed.
        /// </summary>
        /// <param name="productType">Type of product to create.</param>
        /// <param name="package">Inner package of product to add.</param>
        /// <returns>Product with the inner package</returns>
        IProduct CreateProduct(Type productType, IPackage package);

        /// <summary>
        /// Instantiate a new <cref.ref="IFeedNameValidator"/> in order to enforce rules on feeds.
        /// </summary>
        /// <param name="node">The feed that will be validated</param>
        /// <returns>A feed validator for the feed</returns>
        IFeedNameValidator CreateFeedNameValidator(IFeedViewModel node);

        /// <summary>
        /// Instantiate one of the two types of <cref.ref="IPackageSourceViewModel"/> in order to add packages to this feed.
        /// </summary>
        /// <param name="selectedFeed">The feed that packages will be added to</param>
        /// <returns>An instance of a type that derives from IPackageSourceViewModel, based on the type of feed, and whether
        /// Sytem Link is installed in the projects environment.</returns>
        Task<IEnumerable<IPackageSourceViewModel>> CreatePackageSourceAsync(IFeedViewModel selectedFeed);

        /// <summary>
        /// Instantiate an instance of <cref.ref="IOnDiskSourceViewModel"/> in order to add packages to an
        /// existing <cref.ref="IPackageInstallerViewModel"/>.
        /// </summary>
        /// <param name="existingProducts">The infomation of the Package Installer that the packages will be added to</param>
        /// <returns>The PackageSource that will choose the user choice of packages</returns>
        IOnDiskSourceViewModel CreateOnDiskSourceViewModel(IEnumerable<IProduct> existingProducts);

        /// <summary>
        /// Instantiate an instance of <cref.ref="IPackageSelectorDialogViewModel"/> which will represent the dialog for
        /// the user to choose packages to add to their feed
        /// </summary>
        /// <param name="sources">The different methods of adding packages to a feed</param>
        /// <returns>A dialog view model representing how packages can be added to a feed</returns>
        IPackageSelectorDialogViewModel CreatePackageSelectorDialog(IEnumerable<ISelectorSourceViewModel> sources);
    }
}
