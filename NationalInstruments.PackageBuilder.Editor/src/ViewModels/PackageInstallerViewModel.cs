/*
 * Adapts a package-installer feed for editing, adding a multiline Description and an
 * IncludeCertificates flag to the feed's property pane. The constructor casts the model, copies
 * IncludeCertificates into the view-model property and registers both pane entries. Edits flow
 * back to the model through the Description setter and the OnIncludeCertificatesChanged callback.
 */
using System;
using AutoMapper;
using Autofac.Features.Indexed;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	public class PackageInstallerViewModel : FeedViewModel, IPackageInstallerViewModel
	{
		private readonly IPackageInstaller _packageInstallerModel;
		public override ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.PackageInstaller);

		[PropertyPaneLocalization("IncludeCertificates")]
		public virtual bool IncludeCertificates { get; set; }

		/// <summary>
		/// The base receives null for the local-feed product factory; only the package-installer
		/// and on-disk installer product factories are supplied.
		/// </summary>
		public PackageInstallerViewModel(IFeed model,
			ISolutionViewModel solutionViewModel,
			IMapper mapper,
			Func<IFeedViewModel, IFeedNameValidator> nameValidatorFactory,
			Func<string, IOnDiskInstallerProduct> onDiskInstallerProductFactory,
			IIndex<Type, Func<IPackage, IProduct>> productFactory,
			PackageInstallerProductViewModel.Factory packageInstallerProductViewModelFactory,
			OnDiskInstallerProductViewModel.Factory onDiskInstallerProductViewModelFactory)
			: base(model, solutionViewModel, mapper, nameValidatorFactory, onDiskInstallerProductFactory, productFactory, localFeedProductViewModelFactory: null, packageInstallerProductViewModelFactory, onDiskInstallerProductViewModelFactory)
		{
			// The cast requires an IPackageInstaller model; any other feed throws
			// InvalidCastException here.
			_packageInstallerModel = (IPackageInstaller)model;
			IncludeCertificates = _packageInstallerModel.IncludeCertificates;
			CreatePropertyPaneDefinitions();
		}

		[PropertyPaneLocalization("Description")]
	    public string Description
	    {
		    get => _packageInstallerModel.Description;
		    set
		    {
			    // An unchanged value skips both the model write and PropertyChanged, so re-setting
			    // the same text raises nothing.
			    if (_packageInstallerModel.Description != value)
			    {
					_packageInstallerModel.Description = value;
					RaisePropertyChanged(nameof(Description));
				}
		    }
	    }

		private void CreatePropertyPaneDefinitions()
		{
			PropertiesPaneProperties.Add(MultilineTextPropertyDefinition.Create(path: nameof(Description)));
			PropertiesPaneProperties.Add(PropertyDefinition.Create(path: nameof(IncludeCertificates)));
		}

		/// <summary>
		/// Named to match the POCO On...Changed convention, so it runs after IncludeCertificates is
		/// set and copies the new value into the model.
		/// </summary>
		protected void OnIncludeCertificatesChanged()
		{
			_packageInstallerModel.IncludeCertificates = IncludeCertificates;
		}
	}
}
