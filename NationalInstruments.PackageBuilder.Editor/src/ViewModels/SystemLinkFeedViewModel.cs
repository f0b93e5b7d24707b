/*
 * Adapts a SystemLink feed for editing by passing every product view-model factory, including the
 * local-feed one, to the FeedViewModel base, and reports itself as a SystemLinkFeed object.
 */
using System;
using AutoMapper;
using Autofac.Features.Indexed;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
	public class SystemLinkFeedViewModel : FeedViewModel, ISystemLinkFeedViewModel
	{
		/// <summary>
		/// Created once per instance and returned on every read.
		/// </summary>
		public override ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.SystemLinkFeed);

		public SystemLinkFeedViewModel(
			IFeed model,
			ISolutionViewModel solutionViewModel,
			IMapper mapper,
			Func<IFeedViewModel, IFeedNameValidator> nameValidatorFactory,
			Func<string, IOnDiskInstallerProduct> onDiskInstallerProductFactory,
			IIndex<Type, Func<IPackage, IProduct>> productFactory,
			LocalFeedProductViewModel.Factory localFeedProductViewModelFactory,
			PackageInstallerProductViewModel.Factory packageInstallerProductViewModelFactory,
			OnDiskInstallerProductViewModel.Factory onDiskInstallerProductViewModelFactory)
			: base(model, solutionViewModel, mapper, nameValidatorFactory, onDiskInstallerProductFactory, productFactory, localFeedProductViewModelFactory, packageInstallerProductViewModelFactory, onDiskInstallerProductViewModelFactory)
		{
			CreatePropertyPaneDefinitions();
		}

		/// <summary>
		/// Adds no entries, so this feed's property pane holds only what the base class lists.
		/// </summary>
		private void CreatePropertyPaneDefinitions()
		{
		}

	}
}
