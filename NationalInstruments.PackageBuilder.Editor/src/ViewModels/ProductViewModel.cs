/*
 * Common base for product tree nodes: it holds the product model, exposes its name and package
 * fields, and lists read-only Name and Version in the property pane. Each model PropertyChanged is
 * re-raised under the same name through the dispatcher, and PackageVersion changes also raise
 * Version, which derives from it. Products are leaves: HasChildren is false, and Children gets no
 * items here.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	[POCOViewModel]
	[TypeDescriptionProvider(typeof(PropertiesPaneTypeDescriptorProvider))]
	public abstract class ProductViewModel : EntityViewModelBase, IProductViewModel
	{
		private readonly IDispatcherService _dispatcherService;

		public abstract ObjectDescription ObjectDescription { get; }
		public ObservableCollection<ITreeNodeViewModel> Children { get; } = new ObservableCollection<ITreeNodeViewModel>();
		/// <summary>
		/// Derived constructors append to this list after the base one runs, so base entries come
		/// first. For a package-installer product the order is Name, Version,
		/// IncludeNonRequiredRelations, InstallationBehavior.
		/// </summary>
		public IList<PropertyDefinition> PropertiesPaneProperties { get; } = new List<PropertyDefinition>();

		protected ProductViewModel(IFeedViewModel parent, IProduct model, IDispatcherService dispatcherService)
			  : base(model)
		{
			_dispatcherService = dispatcherService;
			Parent = parent;
			Model = model;
			AddPropertyPaneDefinitions();
			Model.PropertyChanged += ModelOnPropertyChanged;
		}

		public ITreeNodeViewModel Parent { get; }
		public bool HasChildren => false;

		[PropertyPaneLocalization("Name")]
		public string Name => Model.Name;

		public IProduct Model { get; }
		public string PackageName => Model.PackageName;
		public string Architecture => Model.Architecture;
		public string PackageVersion => Model.PackageVersion;

		[PropertyPaneLocalization("Version")]
		public virtual string Version => PackageVersion;

		private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// BeginInvoke queues the notification, so bindings hear of model changes on the
			// dispatcher, not on the thread that changed the model.
			_dispatcherService.BeginInvoke(() => {
				RaisePropertyChanged(e.PropertyName);
				if (e.PropertyName == nameof(IProduct.PackageVersion))
				{
					RaisePropertyChanged(nameof(Version));
				}
			});
		}

		private void AddPropertyPaneDefinitions()
		{
			PropertiesPaneProperties.AddRange(new PropertyDefinition[]
			{
				PropertyDefinition.Create(nameof(Name), isReadOnly: true),
				PropertyDefinition.Create(nameof(Version), isReadOnly: true),
			});
		}
	}
}
