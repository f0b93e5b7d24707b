/*
 * Tree node view model for a package product held in a local feed; it adds only an object
 * description and a factory delegate to the package product base.
 */
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class LocalFeedProductViewModel : PackageProductViewModel, ILocalFeedProductViewModel
    {
        public LocalFeedProductViewModel(IFeedViewModel parent,
            IPackageProduct product,
            ISolutionProvider solutionProvider,
            IDispatcherService dispatcherService) : base(parent, product, solutionProvider, dispatcherService)
        {
        }

        public override ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.LocalFeedProduct);
        /// <summary>
        /// The delegate supplies only the parent and the product; the constructor's solution
        /// provider and dispatcher service must come from whatever builds the delegate.
        /// </summary>
        public delegate ILocalFeedProductViewModel Factory(IFeedViewModel parent, IPackageProduct product);
    }
}
