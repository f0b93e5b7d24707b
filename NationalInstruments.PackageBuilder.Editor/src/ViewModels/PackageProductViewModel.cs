/*
 * Base view model for products backed by a package, keeping Name and Version in step with that
 * package and the product. It listens weakly to the package's DisplayName and Version and directly
 * to the product's PropertyChanged, and re-raises Name or Version through the dispatcher. Version
 * reads "Latest build" when the solution itself contains the package. IncludeNonRequiredRelations
 * is added to the pane and written through to the product.
 */
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	[POCOViewModel]
	[TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
	public abstract class PackageProductViewModel : ProductViewModel, IPackageProductViewModel
	{
		private readonly IPackageProduct _packageProduct;
		private readonly ISolutionProvider _solutionProvider;
		private readonly IDispatcherService _dispatcherService;

		protected PackageProductViewModel(IFeedViewModel parent, IPackageProduct product, ISolutionProvider solutionProvider, IDispatcherService dispatcherService)
			: base(parent, product, dispatcherService)
		{
			_packageProduct = product;
			_solutionProvider = solutionProvider;
			_dispatcherService = dispatcherService;
			// These weak handlers attach to the package present at construction; assigning Package
			// later does not move them.
			PropertyChangedEventManager.AddHandler(source: Package, handler: DisplayNameChanged, propertyName: nameof(IDistribution.DisplayName));
			PropertyChangedEventManager.AddHandler(source: Package, handler: VersionChanged, propertyName: nameof(IDistribution.Version));
			_packageProduct.PropertyChanged += PackageProductOnPropertyChanged;
			AddPropertyPaneDefinitions();
		}

		private void PackageProductOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Swapping the package changes what Version checks against the solution, so Version is
			// re-raised, directly rather than through the dispatcher.
			if(e.PropertyName == nameof(Package))
			{
				RaisePropertyChanged(nameof(Version));
			}
		}

		/// <summary>
		/// For example, a package built in this solution shows "Latest build", while one from
		/// elsewhere shows the product's package version through the base getter.
		/// </summary>
		public sealed override string Version => _solutionProvider.Solution.Distributions.Contains(Package) ? "Latest build" : base.Version;

		[PropertyPaneLocalization("IncludeNonRequiredRelations")]
		public bool IncludeNonRequiredRelations
		{
			get { return _packageProduct.IncludeNonRequiredRelations; }
			set
			{
				// SetProperty compares against a local copy of the model value; only when the
				// value differs does it raise the change and return true, and only then is the
				// model written.
				var includeNonRequiredRelations = IncludeNonRequiredRelations;
				if (SetProperty(ref includeNonRequiredRelations, value, nameof(IncludeNonRequiredRelations)))
				{
					_packageProduct.IncludeNonRequiredRelations = includeNonRequiredRelations;
				}
			}
		}

		public IPackage Package
		{
			get { return _packageProduct.Package; }
			set
			{
				_packageProduct.Package = value;
				((IPackageProduct) Model).Package = value;
			}
		}

		private void AddPropertyPaneDefinitions()
		{
			PropertiesPaneProperties.AddRange(new PropertyDefinition[]
			{
				PropertyDefinition.Create(nameof(IncludeNonRequiredRelations))
			});
		}

		/// <summary>
		/// The re-raise is queued through the dispatcher service rather than raised on the
		/// notifying thread; VersionChanged does the same for Version.
		/// </summary>
		private void DisplayNameChanged(object s, PropertyChangedEventArgs e)
		{
			_dispatcherService.BeginInvoke(() => RaisePropertyChanged(nameof(Name)));
		}

		private void VersionChanged(object s, PropertyChangedEventArgs e)
		{
			_dispatcherService.BeginInvoke(() => RaisePropertyChanged(nameof(Version)));
		}
	}
}
