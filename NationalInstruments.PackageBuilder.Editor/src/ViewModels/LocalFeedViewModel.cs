/*
 * Feed view model for a local feed: it supplies the local feed object description and hands the
 * base class only the local feed product view model factory.
 */
using AutoMapper;
using Autofac.Features.Indexed;
using NationalInstruments.PackageBuilder.Engine.Models;
using System;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public class LocalFeedViewModel : FeedViewModel, ILocalFeedViewModel
    {
        public override ObjectDescription ObjectDescription { get; } = new ObjectDescription(SelectableObjectType.LocalFeed);

        /// <summary>
        /// Both installer view model factories are passed as null, so on-disk installer and package
        /// installer products must not appear in this feed's model, since the base class would
        /// invoke those delegates for them.
        /// </summary>
        public LocalFeedViewModel(IFeed model,
            ISolutionViewModel solutionViewModel,
            IMapper mapper,
            Func<IFeedViewModel, IFeedNameValidator> nameValidatorFactory,
            Func<string, IOnDiskInstallerProduct> onDiskInstallerProductFactory,
            IIndex<Type, Func<IPackage, IProduct>> productFactory,
            LocalFeedProductViewModel.Factory localFeedProductViewModelFactory)
            : base(model,
            solutionViewModel,
            mapper,
            nameValidatorFactory,
            onDiskInstallerProductFactory,
            productFactory,
            localFeedProductViewModelFactory,
            null,
            null)
        {
            // By the time this runs, the base constructor has already built
            // PropertiesPaneProperties and the initial Children.
            CreatePropertyPaneDefinitions();
        }

        private void CreatePropertyPaneDefinitions()
        {
        }
    }
}
