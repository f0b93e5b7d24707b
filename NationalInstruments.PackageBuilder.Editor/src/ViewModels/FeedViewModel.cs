/*
 * Base view model for a feed shown as a tree node. It wraps an IFeed, exposes the feed's name and
 * output directory to a properties pane, and keeps Children in step with the feed's Products
 * collection. Changes flow one way: AddProduct, RemoveProduct and the other editing methods change
 * only the model. The Products CollectionChanged handler then adds or removes the matching child
 * view model. Child view models are chosen by product type through three injected factories, and
 * products of any other type are left out of Children. Subclasses supply ObjectDescription and
 * decide which product view model factories they pass in.
 */
using AutoMapper;
using Autofac.Features.Indexed;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    [TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
    public abstract class FeedViewModel : EntityViewModelBase, IFeedViewModel
    {
        private readonly ISolutionViewModel _solutionViewModel;
        private readonly IMapper _mapper;
        /// <summary>
        /// Creates an on-disk installer product from a path; AddInstallerProduct then fills it from
        /// a media product definition.
        /// </summary>
        private readonly Func<string, IOnDiskInstallerProduct> _onDiskInstallerProductFactory;
        /// <summary>
        /// Looked up by the feed model's runtime type, so the kind of product created for a package
        /// depends on the feed, not on the package.
        /// </summary>
        private readonly IIndex<Type, Func<IPackage, IProduct>> _productFactory;
        private readonly LocalFeedProductViewModel.Factory _localFeedProductViewModelFactory;
        private readonly PackageInstallerProductViewModel.Factory _packageInstallerProductViewModelFactory;
        private readonly OnDiskInstallerProductViewModel.Factory _onDiskInstallerProductViewModelFactory;

        public abstract ObjectDescription ObjectDescription { get; }

        /// <summary>
        /// Filled from the model's products in the constructor, and afterward changed only by
        /// Products_CollectionChanged.
        /// </summary>
        public ObservableCollection<ITreeNodeViewModel> Children { get; } = new ObservableCollection<ITreeNodeViewModel>();

        protected FeedViewModel(IFeed model,
            ISolutionViewModel solutionViewModel,
            IMapper mapper,
            Func<IFeedViewModel, IFeedNameValidator> nameValidatorFactory,
            Func<string, IOnDiskInstallerProduct> onDiskInstallerProductFactory,
            IIndex<Type, Func<IPackage, IProduct>> productFactory,
            LocalFeedProductViewModel.Factory localFeedProductViewModelFactory,
            PackageInstallerProductViewModel.Factory packageInstallerProductViewModelFactory,
            OnDiskInstallerProductViewModel.Factory onDiskInstallerProductViewModelFactory) : base(model)
        {
            _solutionViewModel = solutionViewModel;
            _mapper = mapper;
            _onDiskInstallerProductFactory = onDiskInstallerProductFactory;
            _productFactory = productFactory;
            _localFeedProductViewModelFactory = localFeedProductViewModelFactory;
            _packageInstallerProductViewModelFactory = packageInstallerProductViewModelFactory;
            _onDiskInstallerProductViewModelFactory = onDiskInstallerProductViewModelFactory;

            Model = model;

            // This goes through the Name setter, which finds the value unchanged and raises no
            // PropertyChanged.
            Name = model.Name;

            // This handler is the only path by which later product additions and removals reach
            // Children.
            model.Products.CollectionChanged += Products_CollectionChanged;

            // Products already in the model raise no Add event, so they are added here once; later
            // additions arrive only through the handler.
            foreach (IProduct product in model.Products)
            {
                IProductViewModel viewModel = CreateFeedProductViewModel(product);
                // A product of an unhandled type produces no child.
                if (viewModel != null)
                {
                    Children.Add(viewModel);
                }
            }

            // The validator is built with this view model while the base constructor runs, before
            // any subclass constructor body has executed.
            PropertiesPaneProperties = CreatePropertyPaneDefinitions(nameValidatorFactory(this));
        }

        public IFeed Model { get; set; }

        public bool HasChildren => Children.Count > 0;

        [PropertyPaneLocalization("Name")]
        public string Name
        {
            get { return Model.Name; }
            set
            {
                // Only a real change writes to the model and raises PropertyChanged; assigning the
                // same name does nothing.
                if (Model.Name != value)
                {
                    Model.Name = value;
                    RaisePropertyChanged(nameof(Name));
                }
            }
        }

        [PropertyPaneLocalization(nameof(OutputDirectory))]
        public string OutputDirectory
        {
            // The pane shows the path in relative format, and the setter converts an entered value
            // back with FromRelativePathFormat before storing it.
            get { return Model.OutputDirectory.ToRelativePathFormat(); }
            set
            {
                if (Model.OutputDirectory != value)
                {
                    Model.OutputDirectory = value.FromRelativePathFormat();
                    RaisePropertyChanged(nameof(OutputDirectory));
                }
            }
        }

        public IList<PropertyDefinition> PropertiesPaneProperties { get; }

        public bool AddInstallerProduct(IMediaProductViewModel product)
        {
            // The product's path seeds the installer. AutoMapper then copies the media product
            // definition onto that same instance. MemberList.None turns off the check that every
            // member is mapped, so members without a source keep their values.
            var onDiskInstaller = _onDiskInstallerProductFactory(product.Path);
            _mapper.Map<MediaProductDefinition, IOnDiskInstallerProduct>(product.MediaProductDefinition, onDiskInstaller, opt => { opt.ConfigureMap(MemberList.None); });
            // Returns whatever the feed's AddProduct returns; the child view model appears only
            // through the Products CollectionChanged handler.
            return Model.AddProduct(onDiskInstaller);
        }

        public bool AddProduct(IProduct product)
        {
            return Model.AddProduct(product);
        }

        public bool RemoveProduct(IProduct product)
        {
            return Model.RemoveProduct(product);
        }

        public bool AddPackageProduct(IPackage package)
        {
            // The feed's runtime type is the lookup key, so each feed class gets the product type
            // registered for it.
            var product = _productFactory[Model.GetType()](package);
            return Model.AddProduct(product);
        }

        public bool RemovePackageProduct(IPackage package)
        {
            // Products are matched with Package.Equals. When nothing matches, productToRemove is
            // null, and that null is what RemoveProduct receives.
            var productToRemove = Model.Products.OfType<IPackageProduct>().FirstOrDefault(p => p.Package.Equals(package));
            return Model.RemoveProduct(productToRemove);
        }

        public bool ContainsProduct(IMediaProductViewModel product)
        {
            // A media product is present when the feed holds a product of the same package version.
            return Model.Products.Any(p => p.PackageName == product.PackageName && p.PackageVersion == product.PackageVersion);
        }

        public bool ContainsProduct(IPackage package)
        {
            // Unlike the media overload, this checks the package name only, so a feed holding
            // version 1.0 of a package reports true for version 2.0 of it.
            return Model.Products.OfType<IPackageProduct>().Any(p => p.Package.PackageName == package.PackageName);
        }

        /// <summary>
        /// Feeds are top-level nodes in the tree and report no parent node.
        /// </summary>
        public ITreeNodeViewModel Parent => null;

        public IEnumerable SelectChildren(object item)
        {
            // Use a collection view wrapper so we can perform sorting.
            ICollectionView collectionView = CollectionViewSource.GetDefaultView(Children);
            // GetDefaultView returns the single default view WPF keeps for Children, so this Name
            // sort applies wherever that default view is shown.
            collectionView.SortDescriptions.Add(new SortDescription(nameof(ISelectableObject.Name), ListSortDirection.Ascending));
            return collectionView;
        }

        private void Products_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset leave Children as it is.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var product in e.NewItems)
                    {
                        IProductViewModel viewModel = CreateFeedProductViewModel((IProduct)product);
                        if (viewModel != null)
                        {
                            Children.Add(viewModel);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems)
                    {
                        // Children are matched to removed products through the product's Equals,
                        // and only the first match is removed, so one removed product takes away
                        // at most one child.
                        var childToRemove = Children.FirstOrDefault(item => ((IProductViewModel)item).Model.Equals((IProduct)oldItem));
                        if (childToRemove != null)
                        {
                            Children.Remove(childToRemove);
                        }
                    }
                    break;
            }
        }

        private IProductViewModel CreateFeedProductViewModel(IProduct product)
        {
            var viewModel = CreateProductViewModel(product);
            if (viewModel != null)
            {
                // The child takes the feed's ParentViewModel as it stands at this moment, not the
                // feed itself.
                viewModel.ParentViewModel = ParentViewModel;
            }
            return viewModel;
        }

        private IProductViewModel CreateProductViewModel(IProduct product)
        {
            // Cases are tested in order, so a product implementing more than one of these
            // interfaces gets the first matching view model.
            switch (product)
            {
                case IOnDiskInstallerProduct installerProduct:
                    return _onDiskInstallerProductViewModelFactory(this, product);
                case IPackageInstallerProduct packageInstallerProduct:
                    // The package installer factory needs an IPackageProduct, so this case
                    // requires the installer product to implement IPackageProduct as well.
                    return _packageInstallerProductViewModelFactory(this, (IPackageProduct)product);
                case ILocalFeedProduct localFeedProduct:
                    return _localFeedProductViewModelFactory(this, localFeedProduct);
            }

            // Unrecognized product types yield null, and callers leave them out of Children.
            return null;
        }

        private List<PropertyDefinition> CreatePropertyPaneDefinitions(IFeedNameValidator feedNameValidator)
        {
            // The Name entry runs every new value through the feed name validator. The output
            // directory entry first prompts to save the solution before browsing, then starts
            // browsing from a directory derived from the solution's save location.
            return new List<PropertyDefinition>
            {
                PropertyDefinition.Create(nameof(Name), false, true, value => feedNameValidator.ValidateName((string)value)),
                DirectoryPathPropertyDefinition.Create(
                    nameof(OutputDirectory),
                    false,
                    false,
                    null,
                    () => _solutionViewModel.CheckAndPromptForSaveSolution(
                        "The Package Builder solution must be saved before browsing for a build output directory. Would you like to save now?", 
                        "Save Solution"),
                    "Select Output Location",
                    () => CalroTix.GetDirectoryName(_solutionViewModel.Solution.SaveLocation),
                    null)
            };
        }
    }
}
