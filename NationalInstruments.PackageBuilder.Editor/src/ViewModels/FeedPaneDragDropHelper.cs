using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Handles drags within the feeds pane and drops into it. Inside the pane only products move;
    /// from outside only packages come in. Duplicates are skipped.
    /// </summary>
    public class FeedPaneDragDropHelper : DragDropHelper, IFeedPaneDragDropHelper
    {
        /// <summary>
        /// Compares IProductViewModels
        /// </summary>
        private readonly IProductViewModelEqualityComparer _productViewModelEqualityComparer;

        /// <summary>
        /// Compares IPackageViewModels
        /// </summary>
        private readonly IPackageViewModelEqualityComparer _packageViewModelEqualityComparer;

        /// <summary>
        /// Component factory for creating new packages and products
        /// </summary>
        private readonly IFeedPaneComponentFactory _componentFactory;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dispatcherService"></param>
        /// <param name="productViewModelEqualityComparer"></param>
        /// <param name="packageViewModelEqualityComparer"></param>
        /// <param name="componentFactory"></param>
        public FeedPaneDragDropHelper( IFeedPaneComponentFactory componentFactory, IDispatcherService dispatcherService,
                                       IProductViewModelEqualityComparer productViewModelEqualityComparer,
                                       IPackageViewModelEqualityComparer packageViewModelEqualityComparer ) : base( dispatcherService )
        {
            _componentFactory = componentFactory;
            _productViewModelEqualityComparer = productViewModelEqualityComparer;
            _packageViewModelEqualityComparer = packageViewModelEqualityComparer;
        }

        /// <summary>
        /// Starts a drag
        /// </summary>
        /// <param name="dragInfo"></param>
        public void StartDrag( IStartDragInfo dragInfo )
        {
            // A drag starts only when every item is a product. An empty selection passes, because
            // All returns true on an empty sequence.
            var allIProductViewModels = dragInfo.DraggedItems.All( rec => rec is IProductViewModel );

            dragInfo.SetAllowDrag( allIProductViewModels );
            if ( allIProductViewModels )
            {
                BeginDrag();
            }
        }

        /// <summary>
        /// Determines what kind of drop is allowed at this position
        /// </summary>
        /// <param name="dragInfo"></param>
        public void DragOver( IDragOverInfo<IFeedViewModel, ISelectableObject> dragInfo )
        {
            // The default is NotAllowed, so any path below that sets nothing rejects the drop.
            dragInfo.SetDragDropType( DragDropType.NotAllowed );
            if ( dragInfo.Target is null || dragInfo.DraggedItems is null )
            {
                dragInfo.SetDragDropType( DragDropType.NotAllowed );
                return;
            }

            //Dragging an IPackageViewModel from the Resources pane (that's the DragInitiatedOutsidePane)
            if ( dragInfo.DragInitiatedOutsidePane )
            {
                //We require we're dragging Packages, because packages can't be dropped on individual Products
                if ( dragInfo.DraggedItems.All( item => item is IPackageViewModel ) )
                {
                    // This copy from outside is the only case where a drop is allowed for
                    // packages.
                    dragInfo.SetDragDropType( DragDropType.Copy );
                }
            }

            //We're dragging IProductViewModels, the items need to already be in this feeds pane
            if ( !dragInfo.DragInitiatedOutsidePane && dragInfo.DraggedItems.All( item => item is IProductViewModel ) )
            {
                //We're trying to drop on to the Local Feed, and one of the items is an OnDiskInstaller which isn't allowed - so no drops allowed
                if ( dragInfo.Target is ILocalFeedViewModel && dragInfo.DraggedItems.Any( item => item is IOnDiskInstallerProductViewModel ) )
                {
                    // The early return keeps NotAllowed: a single on-disk installer blocks the
                    // whole drop onto the local feed.
                    return;
                }

                // Drag-over does not check for duplicates; Drop filters them through IsDroppable.
                dragInfo.SetDragDropType( DragDropType.Copy );
            }
        }

        /// <summary>
        /// Perform a drop, i.e. use a COPY operation to add the item
        /// </summary>
        public void Drop( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo )
        {
            // The drop is ignored when it would add nothing, so BeginDrop and EndDrop never run
            // for it.
            if ( !IsDroppable( dropInfo ) )
                return;
            
            BeginDrop();      
            var createAndDropViewModels = CreateAndDropViewModels( dropInfo ); 
            // EndDrop receives only the view models the target actually accepted, which may be an
            // empty array.
            EndDrop( createAndDropViewModels.Cast<ISelectableObject>().ToArray() );
        }

        /// <summary>
        /// Complete the drag and drop operation
        /// </summary>
        public void CompleteDrag()
        {
            EndDrag();
        }

        /// <summary>
        /// Tests whether the drop is valid and should be allowed
        /// </summary>
        internal bool IsDroppable( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo )
        {
            // A null target, null items or no items at all means nothing can be dropped.
            if ( dropInfo.Target is null || dropInfo.DroppedItems is null || !dropInfo.DroppedItems.Any() )
                return false;

            // Items from outside are matched against products with
            // Extensions.CompareWithPackageViewModel. Items from inside use the product comparer.
            if ( dropInfo.DragInitiatedOutsidePane )
            {                
                //if we have things other than packages (like products) as our dropped items, return false
                if ( dropInfo.DroppedItems.Any( x => !( x is IPackageViewModel ) ) )
                    return false;

                // The earlier Any check makes this Cast safe.
                var packagesDropped = dropInfo.DroppedItems.Cast<IPackageViewModel>();
                // This is lazy, so it reads the target's children as they are when the result is
                // enumerated.
                var targetChildren = dropInfo.Target.Children.OfType<IProductViewModel>();
                
                //return true if we have one dropped package not matching any target child
                return !packagesDropped.All( pack => targetChildren.Any( prod => ( Extensions.CompareWithPackageViewModel(prod, pack) ) ) );            
            }
            else
            {
                //if we have things other than products (like packages) as our dropped items, return false
                if ( dropInfo.DroppedItems.Any( x => !( x is IProductViewModel ) ) )
                    return false;

                // The drop is allowed if at least one product is missing from the target. For
                // example, dropping products A and B onto a feed that already holds A is allowed,
                // and only B is added.
                var productsDropped = dropInfo.DroppedItems.Cast<IProductViewModel>();
                var targetChildren = dropInfo.Target.Children.OfType<IProductViewModel>();
                
                //return true if we have one dropped product not matching any target child
                return !productsDropped.All( x => targetChildren.Contains( x, _productViewModelEqualityComparer ) );
            }
        }

        /// <summary>
        ///Creates view models for things to be dropped on to target
        /// </summary>
        private IEnumerable<IProductViewModel> CreateAndDropViewModels( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo )
        {
            // This branch must match IsDroppable: outside means packages, inside means products.
            if(dropInfo.DragInitiatedOutsidePane)
            {
                return CreateAndDropPackageViewModels(dropInfo);
            }

            return CreateAndDropProductViewModels(dropInfo);
        }


        /// <summary>
        /// Creates the IProductViewModels that need to be added to the target, and adds them to the target
        /// </summary>
        private IEnumerable<IProductViewModel> CreateAndDropProductViewModels( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo )
        {
            // Duplicates are removed by the comparer first, and then compared by reference against
            // the target's existing models.
            var uniqueDroppedProductModels = GetUniqueDroppedProducts(dropInfo);
            // This is lazy and reads Target.Children while AddProduct changes it inside the loop.
            // An item added earlier in the same pass is then filtered out.
            var newProductModels = GetProductsNotAlreadyInTarget(dropInfo, uniqueDroppedProductModels);
            var newProductViewModels = new System.Collections.ObjectModel.Collection<IProductViewModel>();
            
            //For each product model that needs to be added as a result of this drop
            foreach ( var alreadyAddedProductModel in newProductModels )
            {
                //We should make a new model instance according to what we dragged
                var productModelToAdd = GetTargetProductToAddFromDroppedProductModel(alreadyAddedProductModel, dropInfo.Target.Model);

                //if the target accepts the new product, create a view model and add to the group of creatable viewModels
                if(dropInfo.Target.AddProduct(productModelToAdd))
                {
                    // First throws if AddProduct returned true but no child view model refers to
                    // the added model. This relies on the target creating that child
                    // synchronously.
                    var addedProductViewModel = GetFirstProductMatchingDroppedProduct(dropInfo, productModelToAdd);
                    newProductViewModels.Add(addedProductViewModel);
                }
            }

            return newProductViewModels;
        }

        /// <summary>
        /// Creates the IProductViewModels (but of the subtype IPackageProductViewModels) that need to be added to the target, and adds them to the target
        /// </summary>
        private IEnumerable<IProductViewModel> CreateAndDropPackageViewModels( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo )
        {
            var uniqueDroppedPackageModels = GetUniqueDroppedPackages(dropInfo);            
            // ToArray fixes the list before the loop, so adding to the target does not change what
            // is being iterated.
            var newPackageModels = GetPackagesNotAlreadyInTarget(dropInfo, uniqueDroppedPackageModels).ToArray();

            //For each package model that needs to be added as a result of this drop
            var newProductViewModels = new System.Collections.ObjectModel.Collection<IProductViewModel>();
            foreach(var packageModel in newPackageModels)
            {
                //if the target accepts the new package, create a view model and add to the group of creatable viewModels
                if(dropInfo.Target.AddPackageProduct(packageModel))
                {
                    // This finds the newly created child by package reference; First throws if the
                    // target has not created it yet.
                    var newPackageProductViewModel = GetFirstProductMatchingDroppedPackage(dropInfo, packageModel);
                    newProductViewModels.Add(newPackageProductViewModel);
                }
            }

            return newProductViewModels;
        }

        /// <summary>
        /// Collects the models of all unique IProductViewModels in the dropInfo
        /// </summary>
        private IEnumerable<IProduct> GetUniqueDroppedProducts( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo )
        {
            // OfType drops anything that is not a product, and Distinct keeps the first item of
            // each equal group.
            return dropInfo.DroppedItems.OfType<IProductViewModel>().Distinct( _productViewModelEqualityComparer ).Select( vm => vm.Model );
        }

        /// <summary>
        /// Collects the packages of all unique IPackageViewModels in the dropInfo
        /// </summary>
        private IEnumerable<IPackage> GetUniqueDroppedPackages( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo )
        {
            // Cast throws on any item that is not a package; IsDroppable has already rejected
            // those.
            return dropInfo.DroppedItems.Cast<IPackageViewModel>().Distinct( _packageViewModelEqualityComparer ).Select( vm => vm.Package );
        }

        /// <summary>
        /// Given a collection of IProductModels, collect only the ones not already in the target
        /// </summary>
        private static IEnumerable<IProduct> GetProductsNotAlreadyInTarget( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo, IEnumerable<IProduct> products )
        {
            // The comparison is by reference, not by the equality comparer, so an equal but
            // separate model counts as new.
            return products.Where( product => dropInfo.Target.Children.OfType<IProductViewModel>().Select( vm => vm.Model ).All( p => p != product ) );
        }

        /// <summary>
        /// Given a collection of IPackageModels, collect only the ones not already in the target
        /// </summary>
        private static IEnumerable<IPackage> GetPackagesNotAlreadyInTarget( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo, IEnumerable<IPackage> packages )
        {
            // Only package products are checked, so a package in the target held as another
            // product type does not stop a duplicate.
            return packages.Where( package => dropInfo.Target.Children.OfType<IPackageProductViewModel>().All( vm => vm.Package != package ) );
        }

        /// <summary>
        /// Returns first IProductViewModel in the target whose model references the product being added
        /// </summary>
        private static IProductViewModel GetFirstProductMatchingDroppedProduct( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo, IProduct targetProductToAdd )
        {
            return dropInfo.Target.Children.OfType<IProductViewModel>().First( vm => vm.Model == targetProductToAdd );
        }

        /// <summary>
        /// Returns first IPackageProductViewModel in the target whose model references the package being added
        /// </summary>
        private static IPackageProductViewModel GetFirstProductMatchingDroppedPackage( IDropItemsInfo<IFeedViewModel, ISelectableObject> dropInfo, IPackage package )
        {
            return dropInfo.Target.Children.OfType<IPackageProductViewModel>().First( vm => vm.Package == package );
        }

        /// <summary>
        /// Returns a different type of the droppedProductModel that is capable of being added to the target
        /// Only relevant when the dropped product is a package product
        /// </summary>
        private IProduct GetTargetProductToAddFromDroppedProductModel( IProduct droppedProductModel, IFeed targetModel )
        {
            // A package product is rebuilt with the target feed's concrete type through the
            // factory, so the new instance differs from the dragged one. Any other product is
            // added as the same instance.
            if(droppedProductModel is IPackageProduct packageModel)
                return _componentFactory.CreateProduct(targetModel.GetType(), packageModel.Package);

            return droppedProductModel;
        }
    }
}
