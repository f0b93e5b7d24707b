/*
 * Builds the objects the feeds pane needs: feeds, products, feed name validators, package
 * selection sources and the package selector dialog. Most methods pass their arguments straight to
 * a delegate or indexed factory injected through the constructor. Feeds and products come from
 * lookups keyed by a Type, and feeds also receive the current solution from the solution provider
 * at call time. CreatePackageSourceAsync is the one method with logic of its own. It reads the
 * selected feed's packages and the solution's distributions, and builds two package source view
 * models that share one comparer and one column layout.
 */
using Autofac.Features.Indexed;
using DevExpress.Utils;
using DevExpress.Xpf.Editors.Settings;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class FeedPaneComponentFactory : IFeedPaneComponentFactory
    {
        private readonly Func<IEnumerable<IProduct>, IOnDiskSourceViewModel> _onDiskSourceViewModelFactory;
        private readonly IPackageSourceViewModelsFactory _packageSourceViewModelsFactory;
        private readonly Func<IEnumerable<ISelectorSourceViewModel>, IPackageSelectorDialogViewModel> _packageSelectorDialogFactory;
        /// <summary>
        /// Keyed by the feed type passed to CreateFeed; each entry takes a feed name and the
        /// solution the new feed belongs to.
        /// </summary>
        private readonly IIndex<Type, Func<string, ISolution, IFeed>> _feedFactory;
        /// <summary>
        /// Keyed by the product type passed to CreateProduct; each entry turns a package into a
        /// product.
        /// </summary>
        private readonly IIndex<Type, Func<IPackage, IProduct>> _productFactory;
        private readonly Func<IFeedViewModel, IFeedNameValidator> _nameValidatorFactory;
        private readonly ISolutionProvider _solutionProvider;
        /// <summary>
        /// A single comparer instance serves both package sources built in
        /// CreatePackageSourceAsync, so both compare packages the same way.
        /// </summary>
        private readonly PackageNameAndArchitectureComparer _packageComparer = new PackageNameAndArchitectureComparer();

        /// <summary>
        /// Column layout shared by both package sources. Field names come from ISelectablePackage,
        /// so renaming a member there breaks these bindings.
        /// </summary>
        private readonly IEnumerable<Column> _columns = new[]
        {
            new Column{AllowEditing = DefaultBoolean.True, FieldName = nameof(ISelectablePackage.Selected), FixedWidth = true, Header = string.Empty, Visible = true, Width = 40},
            new Column{AllowEditing = DefaultBoolean.False, FieldName = nameof(ISelectablePackage.DisplayName), FixedWidth = false, Header = "Name", HorizontalAlignment = EditSettingsHorizontalAlignment.Left, Visible = true},
            new Column{AllowEditing = DefaultBoolean.False, FieldName = nameof(ISelectablePackage.MaintainerName), FixedWidth = true, Header = "Maintainer", Visible = true, Width = 125},
            new Column{AllowEditing = DefaultBoolean.False, FieldName = nameof(ISelectablePackage.Section), FixedWidth = true, Header = "Category", Visible = true, Width = 125}, 
            new Column{AllowEditing = DefaultBoolean.False, FieldName = nameof(ISelectablePackage.DisplayVersion), FixedWidth = true, Header = "Version", Visible = true, Width = 125}
        };

        public FeedPaneComponentFactory(Func<IEnumerable<IProduct>, IOnDiskSourceViewModel> onDiskSourceViewModelFactory,
            IPackageSourceViewModelsFactory packageSourceViewModelsFactory,
            Func<IEnumerable<ISelectorSourceViewModel>, IPackageSelectorDialogViewModel> packageSelectorDialogFactory,
            IIndex<Type, Func<string, ISolution, IFeed>> feedFactory,
            IIndex<Type, Func<IPackage, IProduct>> productFactory,
            Func<IFeedViewModel, IFeedNameValidator> nameValidatorFactory,
            ISolutionProvider solutionProvider)
        {
            _onDiskSourceViewModelFactory = onDiskSourceViewModelFactory;
            _packageSourceViewModelsFactory = packageSourceViewModelsFactory;
            _packageSelectorDialogFactory = packageSelectorDialogFactory;
            _feedFactory = feedFactory;
            _productFactory = productFactory;
            _nameValidatorFactory = nameValidatorFactory;
            _solutionProvider = solutionProvider;
        }

        public IFeed CreateFeed(Type feedType, string name)
        {
            // The solution is read at each call rather than stored, so a feed created after the
            // provider's solution changes gets the newer solution.
            return _feedFactory[feedType](name, _solutionProvider.Solution);
        }

        public IProduct CreateProduct(Type productType, IPackage package)
        {
            return _productFactory[productType](package);
        }

        public IFeedNameValidator CreateFeedNameValidator(IFeedViewModel node)
        {
            return _nameValidatorFactory(node);
        }

        public async Task<IEnumerable<IPackageSourceViewModel>> CreatePackageSourceAsync(IFeedViewModel selectedFeed)
        {
            // Only IPackageProduct entries contribute, and other products in the feed are skipped.
            // For example, a feed holding two package products and one on-disk installer yields
            // two packages. ToArray takes one snapshot, so both sources below see the same list.
            IPackage[] selectedFeedPackages = selectedFeed.Model.Products.OfType<IPackageProduct>().Select(x => x.Package).ToArray();
            // Concat is lazy, so this sequence is evaluated only when it is enumerated. It yields
            // the solution's distributions that are packages, followed by the feed's packages; a
            // package found in both appears twice.
            IEnumerable<IPackage> unselectedPackages = _solutionProvider.Solution.Distributions.OfType<IPackage>().Concat(selectedFeedPackages);

            // The solution source gets the feed's packages as both its package list and its
            // current selection, with a predicate that returns false for every package.
            var solutionSourceViewModel = _packageSourceViewModelsFactory.CreateSolutionPackageSourceViewModel(
                selectedFeedPackages,
                selectedFeedPackages,
                p => false,
                _packageComparer,
                _columns);

            // Only this source is built asynchronously; the solution source above is already
            // complete before this call starts.
            var packageManagerSourceViewModel = await _packageSourceViewModelsFactory.CreatePackageManagerPackageSourceViewModelAsync(
                unselectedPackages,
                selectedFeedPackages,
                _packageComparer,
                _columns);

            // The solution source comes first in the returned sequence and the package manager
            // source second.
            return new[] {solutionSourceViewModel, packageManagerSourceViewModel};
        }

        public IOnDiskSourceViewModel CreateOnDiskSourceViewModel(IEnumerable<IProduct> existingProducts)
        {
            return _onDiskSourceViewModelFactory(existingProducts);
        }

        public IPackageSelectorDialogViewModel CreatePackageSelectorDialog(IEnumerable<ISelectorSourceViewModel> sources)
        {
            return _packageSelectorDialogFactory(sources);
        }
    }
}
