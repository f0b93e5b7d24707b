/*
 * Wires the editor's services, view models, validators and factories into an Autofac container.
 * Load only records registrations. Nothing is built until the container is built and resolved,
 * with two exceptions: PaneManager is auto-activated, and the WPF dispatcher is read from the
 * running application while Load runs. Shared singletons such as the shell, panes, tree view
 * models, selection and messaging services sit beside per-resolution item view models.
 * Hand-written delegate factories turn model objects (source items, feeds, distribution items)
 * into the matching view model, passing parents and shared singletons in as typed or named
 * parameters. Many view models are registered as DevExpress POCO runtime types so they gain change
 * notification.
 */
using Autofac;
using DevExpress.Mvvm;
using DevExpress.Mvvm.ModuleInjection;
using DevExpress.Mvvm.POCO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Editor.Views;
using System;
using System.Windows.Threading;
using System.Windows;
using DevExpress.Mvvm.UI;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Autofac module for the editor; registering it on a ContainerBuilder makes Autofac call Load
    /// once with that builder.
    /// </summary>
    internal class EditorModule : Autofac.Module
    {
        /// <summary>
        /// Where a service is registered more than once, Autofac uses the last registration as the
        /// default, so order matters there. Lambdas passed to Register run at resolve time, not
        /// during Load.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            // Resolver, MainWindow, PaneManager and ArgumentParser are registered by concrete type
            // only, so consumers must ask for that type rather than an interface.
            builder.RegisterType<Resolver>().SingleInstance();

            builder.RegisterType<MainWindow>().SingleInstance();
            // Exposes DevExpress's static module manager through the container, so injected
            // consumers and code that calls ModuleManager.DefaultManager directly share one
            // instance. The messenger registration below follows the same pattern with
            // Messenger.Default.
            builder.Register(c => ModuleManager.DefaultManager).As<IModuleManager>().SingleInstance();
            // Not a singleton: each resolution builds a new module through its (string,
            // Func<object>) constructor, so the caller must supply both values, for example
            // through a Func<string, Func<object>, IModule>.
            builder.RegisterType<DevExpress.Mvvm.ModuleInjection.Module>().As<IModule>().UsingConstructor(typeof(string), typeof(Func<object>));
            builder.Register(c => DevExpress.Mvvm.Messenger.Default).As<IMessenger>().SingleInstance();

            builder.RegisterType<TreeImageSelector>().As<ITreeImageSelector>().SingleInstance();
            builder.RegisterType<ViewModelClipboardService>().As<IViewModelClipboardService>().SingleInstance();
            builder.RegisterType<SelectionManager>().As<ISelectionManager>().SingleInstance();
            builder.RegisterType<CommandLockingService>().As<ICommandLockingService>().SingleInstance();
            builder.RegisterType<DXMessageBoxService>().As<IMessageBoxService>().SingleInstance();
            // The dispatcher is read from Application.Current while Load runs, so the module must
            // be loaded after the WPF Application exists. With no Application, Application.Current
            // is null and this line throws.
            builder.RegisterType<DispatcherService>().As<IDispatcherService>().SingleInstance().WithParameter(new TypedParameter(typeof(Dispatcher), System.Windows.Application.Current.Dispatcher));
            builder.RegisterType<HelpViewerService>().As<IHelpViewerService>().SingleInstance();
            builder.RegisterType<ShellExecuteService>().As<IShellExecuteService>().SingleInstance();
            // Unlike the singleton services around it, every resolution of IPaneSelection yields a
            // new PaneSelection.
            builder.RegisterType<PaneSelection>().As<IPaneSelection>().InstancePerDependency();

            // Open generic registration that Autofac closes on demand. The children factory below
            // relies on it when it asks for a Func that builds an
            // ObservableMirrorCollection<ITreeNodeViewModel, ISourceItem> from a source collection
            // and a mapping function. Autofac matches those Func arguments to constructor
            // parameters by type.
            builder.RegisterGeneric(typeof(ObservableMirrorCollection<,>));
            // The c passed to a Register lambda is only valid while that registration is being
            // resolved. Each factory below therefore resolves IComponentContext once and captures
            // it, because calling c.Resolve later, when the returned delegate runs, would fail.
            builder.Register<SourceLogicalItemViewModel.Factory>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();

                // Builds top-level logical-tree items, so the parent parameter is passed as null.
                // A directory source item yields an ISourceLogicalDirectoryItemViewModel; any
                // other item yields a file item view model.
                return (sourceItem) => {
                    ISourceLogicalItemViewModel returnValue;

                    if (sourceItem.IsDirectory)
                    {
                        returnValue = threadSpecificContext.Resolve<ISourceLogicalDirectoryItemViewModel>(new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourceLogicalItemViewModel), null));
                    }
                    else
                    {
                        returnValue = threadSpecificContext.Resolve<ISourceLogicalFileItemViewModel>(new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourceLogicalItemViewModel), null));
                    }
                    // ParentViewModel is assigned after construction rather than injected, and
                    // always points at the singleton ISourceLogicalViewModel.
                    returnValue.ParentViewModel = threadSpecificContext.Resolve<ISourceLogicalViewModel>();
                    return returnValue;
                };
            });

            // NamedParameter matches constructor parameters by name, so the constructor behind
            // IPackageRelationshipViewModel must keep parameters named model and parent.
            builder.Register<PackageRelationshipViewModel.Factory>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                return (model, parent) => threadSpecificContext.Resolve<IPackageRelationshipViewModel>(new NamedParameter("model", model), new NamedParameter("parent", parent));
            });

            // Child variant of the logical factory: the parent item view model is passed on, so
            // each new item is created with its owner.
            builder.Register<SourceLogicalItemViewModel.ChildFactory>(c =>
            {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                return (sourceItem, parent) =>
                {
                    ISourceLogicalItemViewModel returnValue;

                    // When IsCircularDependency returns true for this source item under this
                    // parent, the circular-dependency directory or file variant is resolved
                    // instead of the normal one. Both variants receive the same source item and
                    // parent, and IsDirectory picks between them exactly as in the normal branch.
                    if (!SourceLogicalItemViewModel.IsCircularDependency(sourceItem, parent))
                    {
                        if (sourceItem.IsDirectory)
                        {
                            returnValue = threadSpecificContext.Resolve<ISourceLogicalDirectoryItemViewModel>(new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourceLogicalItemViewModel), parent));
                        }
                        else
                        {
                            returnValue = threadSpecificContext.Resolve<ISourceLogicalFileItemViewModel>(new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourceLogicalItemViewModel), parent));
                        }
                    }
                    else
                    {
                        if (sourceItem.IsDirectory)
                        {
                            returnValue = threadSpecificContext.Resolve<ISourceLogicalCircularDependencyDirectoryItemViewModel>(new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourceLogicalItemViewModel), parent));
                        }
                        else
                        {
                            returnValue = threadSpecificContext.Resolve<ISourceLogicalCircularDependencyFileItemViewModel>(new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourceLogicalItemViewModel), parent));
                        }
                    }

                    returnValue.ParentViewModel = threadSpecificContext.Resolve<ISourceLogicalViewModel>();
                    return returnValue;
                };
            });
            // Physical-tree nodes take a path string as well as a source item and parent. All
            // three are passed as TypedParameters, so they reach the constructor by parameter
            // type.
            builder.Register<SourcePhysicalTreeViewModel.ChildFactory>(c =>
            {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                return (path, sourceItem, parent) =>
                {
                    ISourcePhysicalItemViewModel returnValue;

                    // A null sourceItem is treated as a directory, so a path without a source item
                    // becomes a directory node. Only a non-null item whose IsDirectory is false
                    // becomes a file node.
                    if (sourceItem == null || sourceItem.IsDirectory)
                    {
                        returnValue = threadSpecificContext.Resolve<ISourcePhysicalDirectoryItemViewModel>(new TypedParameter(typeof(string), path), new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourcePhysicalItemViewModel), parent));
                    }
                    else
                    {
                        returnValue = threadSpecificContext.Resolve<ISourcePhysicalFileItemViewModel>(new TypedParameter(typeof(string), path), new TypedParameter(typeof(ISourceItem), sourceItem), new TypedParameter(typeof(ISourcePhysicalItemViewModel), parent));
                    }

                    returnValue.ParentViewModel = threadSpecificContext.Resolve<ISourcePhysicalViewModel>();
                    return returnValue;
                };
            });
            // Builds the live child collection for a logical item. The mirror collection maps each
            // element of sourceChildren through ChildFactory, with viewModelOwner as the parent.
            // Both the mirror factory and ChildFactory are resolved on each call, not when this
            // factory is created.
            builder.Register<SourceLogicalItemViewModel.ChildrenFactory>(c =>
            {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                return (sourceChildren, viewModelOwner) =>
                {
                    var mirrorFactory = threadSpecificContext.Resolve<Func<System.Collections.ObjectModel.ReadOnlyObservableCollection<ISourceItem>, Func<ISourceItem, ITreeNodeViewModel>, ObservableMirrorCollection<ITreeNodeViewModel, ISourceItem>>>();
                    var childFactory = threadSpecificContext.Resolve<SourceLogicalItemViewModel.ChildFactory>();
                    // With three source children this yields three child view models. Each comes
                    // from ChildFactory(item, viewModelOwner) and so each goes through the
                    // circular-dependency check.
                    var returnValue = mirrorFactory(sourceChildren, item => childFactory(item, viewModelOwner));
                    return returnValue;
                };
            });
            // Registrations without SingleInstance use Autofac's per-dependency default, so each
            // resolution, including every call of the factories above, creates a new object. The
            // tree view models marked SingleInstance are shared by every consumer.
            builder.RegisterType<SourceLogicalDirectoryItemViewModel>().As<ISourceLogicalDirectoryItemViewModel>();
            builder.RegisterType<SourceLogicalFileItemViewModel>().As<ISourceLogicalFileItemViewModel>();
            builder.RegisterType<SourceLogicalCircularDependencyDirectoryItemViewModel>().As<ISourceLogicalCircularDependencyDirectoryItemViewModel>();
            builder.RegisterType<SourceLogicalCircularDependencyFileItemViewModel>().As<ISourceLogicalCircularDependencyFileItemViewModel>();
            builder.RegisterType<SourceLogicalTreeViewModel>().As<ISourceLogicalTreeViewModel>().SingleInstance();
            builder.RegisterType<SourcePhysicalDirectoryItemViewModel>().As<ISourcePhysicalDirectoryItemViewModel>();
            builder.RegisterType<SourcePhysicalFileItemViewModel>().As<ISourcePhysicalFileItemViewModel>();
            builder.RegisterType<SourcePhysicalTreeViewModel>().As<ISourcePhysicalTreeViewModel>().SingleInstance();
            builder.RegisterType<DistributionsManagerTreeViewModel>().As<IDistributionsManagerTreeViewModel>().SingleInstance();
            builder.RegisterType<PackageViewModel>().As<IPackageViewModel>();
            builder.RegisterType<PackageSourceViewModelsFactory>().As<IPackageSourceViewModelsFactory>();
            builder.RegisterType<LocalFeedViewModel>().As<ILocalFeedViewModel>();
            builder.RegisterType<PackageInstallerViewModel>().As<IPackageInstallerViewModel>();
            builder.RegisterType<SystemLinkFeedViewModel>().As<ISystemLinkFeedViewModel>();
            // ViewModelSource.GetPOCOType returns DevExpress's generated subclass, which adds
            // property-change notification and commands. Registering it means consumers of the
            // interface receive that subclass rather than the plain class.
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(SelectablePackage))).As<ISelectablePackage>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PackageSourceViewModel))).As<IPackageSourceViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(OnDiskSourceViewModel))).As<IOnDiskSourceViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(MediaProductViewModel))).As<IMediaProductViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(MediaSuiteViewModel))).As<IMediaSuiteViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PackageRelationshipViewModel))).As<IPackageRelationshipViewModel>();
            builder.RegisterType<SourceDistributionViewModel>().As<ISourceDistributionViewModel>(); 
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(DistributionEditorPaneViewModel))).As<IDistributionEditorPaneViewModel>();
            builder.RegisterType<DistributionFileItemViewModel>().As<IDistributionFileItemViewModel>();
            builder.RegisterType<DistributionDirectoryItemViewModel>().As<IDistributionDirectoryItemViewModel>();
            builder.RegisterType<DistributionShortcutItemViewModel>().As<IDistributionShortcutItemViewModel>();
            builder.RegisterType<DistributionRootDirectoryItemViewModel>().As<IDistributionRootDirectoryItemViewModel>();
            builder.RegisterType<DistributionItemsTreeViewModel>().As<IDistributionItemsTreeViewModel>();
            builder.RegisterType<FeedsTreeViewModel>().As<IFeedsTreeViewModel>().SingleInstance();
            builder.RegisterType<FeedViewModel>().As<IFeedViewModel>();
            // Because Autofac defaults to a service's last registration, ILocalFeedViewModel
            // resolves to this POCO type. IPackageInstallerViewModel, registered again below,
            // follows the same rule.
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(LocalFeedViewModel))).As<ILocalFeedViewModel>();
            // Adapts the typed ILocalFeedViewModel factory to the common Func returning
            // IFeedViewModel; the conversion works because Func is covariant in its result. The
            // registration is keyed by typeof(LocalFeed), so code holding a feed can look up the
            // matching factory by model type. The next two registrations do the same for
            // PackageInstaller and SystemLinkFeed; a feed type without a keyed entry finds no
            // factory.
            builder.Register<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>>(c => {
                return c.Resolve<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, ILocalFeedViewModel>>();
            }).Keyed<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>>(typeof(LocalFeed));
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PackageInstallerViewModel))).As<IPackageInstallerViewModel>();
            builder.Register<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>>(c => {
                return c.Resolve<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IPackageInstallerViewModel>>();
            }).Keyed<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>>(typeof(PackageInstaller));
            builder.Register<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>>(c => {
                return c.Resolve<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, ISystemLinkFeedViewModel>>();
            }).Keyed<Func<IFeed, IShellViewModel, IFeedsTreeViewModel, IFeedViewModel>>(typeof(SystemLinkFeed));
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(LocalFeedProductViewModel))).As<ILocalFeedProductViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PackageInstallerProductViewModel))).As<IPackageInstallerProductViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(OnDiskInstallerProductViewModel))).As<IOnDiskInstallerProductViewModel>();
            // Builds a product view model for an on-disk installer, passing the parent feed view
            // model and the product model as typed constructor arguments.
            builder.Register<OnDiskInstallerProductViewModel.Factory>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                return (parent, product) => threadSpecificContext.Resolve<IOnDiskInstallerProductViewModel>(new TypedParameter(typeof(IFeedViewModel), parent), new TypedParameter(typeof(IProduct), product));
            });
            // The shell, solution, command and pane view models are singletons, so every consumer
            // shares one instance for the container's lifetime.
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(ShellViewModel))).As<IShellViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(SolutionViewModel))).As<ISolutionViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(ApplicationCommandsViewModel))).As<IApplicationCommandViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(SourcePaneViewModel))).As<ISourcePaneViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(SourceLogicalViewModel))).As<ISourceLogicalViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(SourcePhysicalViewModel))).As<ISourcePhysicalViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(DistributionManagerPaneViewModel))).As<IDistributionManagerPaneViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(FeedPaneViewModel))).As<IFeedPaneViewModel>().SingleInstance();
            // The package selector dialog view model is not a singleton, so each resolution gives
            // a fresh instance.
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PackageSelectorDialogViewModel))).As<IPackageSelectorDialogViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PropertiesPaneViewModel))).As<IPropertiesPaneViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(LogPaneViewModel))).As<ILogPaneViewModel>().SingleInstance();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(ErrorsPaneViewModel))).As<IErrorsPaneViewModel>().SingleInstance();
            builder.RegisterType<PaneCommandDispatcher>().As<IPaneCommandDispatcher>().SingleInstance();
            builder.RegisterType<LogEntryViewModel>().As<ILogEntryViewModel>();
            builder.RegisterType<LogDetailsViewModel>().As<ILogDetailsViewModel>();
            builder.RegisterType<LogDetailDataViewModel>().As<ILogDetailDataViewModel>();
            builder.RegisterType<ArchitectureSwapper>().As<IArchitectureSwapper>();
            builder.RegisterType<PackageArchitectureValidator>().As<IPackageArchitectureValidator>(); 
            builder.RegisterType<DistributionNameValidator>().As<IDistributionNameValidator>();
            builder.RegisterType<DistributionItemNameValidator>().As<IDistributionItemNameValidator>();
            builder.RegisterType<DistributionShortcutItemNameValidator>().As<IDistributionShortcutItemNameValidator>();
            builder.RegisterType<FeedNameValidator>().As<IFeedNameValidator>();
            builder.RegisterType<Swap64ToAnyStrategy>().As<ISwap64ToAnyStrategy>();
            builder.RegisterType<SwapAnyTo64Strategy>().As<ISwapAnyTo64Strategy>();
            builder.RegisterType<DistributionPropertyDefinitionCollection>().As<IDistributionPropertyDefinitionCollection>();
            builder.RegisterType<PackagePropertyDefinitionCollection>().As<IPackagePropertyDefinitions>();
            builder.RegisterType<FeedPaneComponentFactory>().As<IFeedPaneComponentFactory>();
            
            // The distributions manager tree view model is resolved when this factory is created,
            // and that singleton is handed to every validator the factory builds. Only the
            // distribution view model varies per call.
            builder.Register<Func<IDistributionViewModel, IDistributionNameValidator>>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                var distributionsManagerTreeViewModel = threadSpecificContext.Resolve<IDistributionsManagerTreeViewModel>();

                return distributionViewModel => threadSpecificContext.Resolve<IDistributionNameValidator>(
                    new TypedParameter(typeof(IDistributionViewModel), distributionViewModel),
                    new TypedParameter(typeof(IDistributionsManagerTreeViewModel), distributionsManagerTreeViewModel));
            });
            // Each call yields a new architecture validator bound to the given items tree.
            builder.Register<Func<IDistributionItemsTreeViewModel, IPackageArchitectureValidator>>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();

                return itemsTree => threadSpecificContext.Resolve<IPackageArchitectureValidator>(
                    new TypedParameter(typeof(IDistributionItemsTreeViewModel), itemsTree));
            });
            // The parent arrives as ITreeNodeViewModel and is cast to
            // IDistributionDirectoryItemViewModel. It must therefore be a directory item or null;
            // any other node type throws InvalidCastException before resolution starts.
            builder.Register<Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionItemNameValidator>>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();

                return (distributionItemViewModel, parent) => threadSpecificContext.Resolve<IDistributionItemNameValidator>(
                    new TypedParameter(typeof(IDistributionItemViewModel), distributionItemViewModel),
                    new TypedParameter(typeof(IDistributionDirectoryItemViewModel), (IDistributionDirectoryItemViewModel)parent));
            });
            // Same shape as the item-name validator factory, but for shortcut items; the same cast
            // rule applies to parent.
            builder.Register<Func<IDistributionItemViewModel, ITreeNodeViewModel, IDistributionShortcutItemNameValidator>>(c =>
            {
                var threadSpecificContext = c.Resolve<IComponentContext>();

                return (distributionItemViewModel, parent) => threadSpecificContext.Resolve<IDistributionShortcutItemNameValidator>(
                    new TypedParameter(typeof(IDistributionItemViewModel), distributionItemViewModel),
                    new TypedParameter(typeof(IDistributionDirectoryItemViewModel), (IDistributionDirectoryItemViewModel)parent));
            });
            // Works like the distribution-name factory: the feeds tree singleton is captured when
            // the factory is built and shared by every feed-name validator it creates.
            builder.Register<Func<IFeedViewModel, IFeedNameValidator>>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                var feedsTreeViewModel = threadSpecificContext.Resolve<IFeedsTreeViewModel>();

                return feedViewModel => threadSpecificContext.Resolve<IFeedNameValidator>(
                    new TypedParameter(typeof(IFeedViewModel), feedViewModel),
                    new TypedParameter(typeof(IFeedsTreeViewModel), feedsTreeViewModel));
            });
            // Each call builds a package property collection from four typed arguments. The
            // package view model and plugin property dictionary come from the caller. The target
            // root directory mapper is resolved once, when the factory is built. A new
            // architecture validator is created for
            // packageViewModel.DistributionItemsTreeViewModel; because that property is read
            // during the call, a null packageViewModel throws NullReferenceException.
            builder.Register<PackagePropertyDefinitionCollection.Factory>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                var targetRootDirectoryMapper = threadSpecificContext.Resolve<ITargetRootDirectoryMapper>();
                var architectureValidatorFactory = threadSpecificContext.Resolve<Func<IDistributionItemsTreeViewModel, IPackageArchitectureValidator>>();
               
                return (packageViewModel, pluginProperties) => threadSpecificContext.Resolve<IPackagePropertyDefinitions>(new TypedParameter(typeof(IPackageViewModel), packageViewModel),
                    new TypedParameter(typeof(ITargetRootDirectoryMapper), targetRootDirectoryMapper),
                    new TypedParameter(typeof(System.Collections.Generic.IDictionary<string, object>),pluginProperties),
                    new TypedParameter(typeof(IPackageArchitectureValidator),architectureValidatorFactory(packageViewModel.DistributionItemsTreeViewModel)));
            });
            // shellViewModel and the name validator factory are resolved through c while this
            // registration is resolving, which is allowed. Only the delegate's later work needs
            // the captured context.
            builder.Register<DistributionPropertyDefinitionCollection.Factory>(c => {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                var shellViewModel = c.Resolve<IShellViewModel>();
                var nameValidatorFactory = c.Resolve<DistributionNameValidator.Factory>();
                return (distributionViewModel) => threadSpecificContext.Resolve<IDistributionPropertyDefinitionCollection>(
                    new TypedParameter(typeof(IShellViewModel), shellViewModel),
                    new TypedParameter(typeof(IDistributionViewModel), distributionViewModel),
                    new TypedParameter(typeof(DistributionNameValidator.Factory), nameValidatorFactory));
            });
            // Produces the same validators as the Func<IDistributionViewModel,
            // IDistributionNameValidator> registration above, but as the named delegate type
            // DistributionNameValidator.Factory. The distribution property factory passes this
            // delegate to each collection it builds.
            builder.Register<DistributionNameValidator.Factory>(c =>
            {
                var threadSpecificContext = c.Resolve<IComponentContext>();
                var distributionsManagerTreeViewModel = c.Resolve<IDistributionsManagerTreeViewModel>();

                return distributionViewModel => threadSpecificContext.Resolve<IDistributionNameValidator>(
                    new TypedParameter(typeof(IDistributionViewModel), distributionViewModel),
                    new TypedParameter(typeof(IDistributionsManagerTreeViewModel), distributionsManagerTreeViewModel));
            });

            builder.RegisterType<OokiiFolderBrowserDialogService>().As<IFolderBrowserDialogServiceObneno>();
            builder.RegisterType<OpenFileDialogServiceWrapper>().As<IOpenFileDialogServiceWrapper>();
            builder.RegisterType<SaveFileDialogServiceWrapper>().As<ISaveFileDialogServiceWrapper>();
            builder.RegisterType<SaveFileDialogService>().As<ISaveFileDialogService>();
            builder.RegisterType<AboutDialogService>().As<IAboutDialogService>().SingleInstance();
            builder.RegisterType<FeedPaneAggregateService>().As<IFeedPaneAggregateService>();
            // Both equality comparers are singletons, so every consumer shares one comparer
            // instance.
            builder.RegisterType<ProductViewModelEqualityComparer>().As<IProductViewModelEqualityComparer>().SingleInstance();
            builder.RegisterType<PackageViewModelEqualityComparer>().As<IPackageViewModelEqualityComparer>().SingleInstance();
            builder.RegisterType<DockLayoutSerializer>().As<IDockLayoutSerializer>().SingleInstance();
            // AutoActivate makes Autofac create PaneManager as soon as the container is built,
            // even if nothing asks for it. AsSelf exposes it only by its concrete type.
            builder.RegisterType<PaneManager>().SingleInstance().AsSelf().AutoActivate();
            builder.RegisterType<DistributionEditorPaneManager>().As<IDistributionEditorPaneManager>().SingleInstance();
            builder.RegisterType<ArgumentParser>().SingleInstance();
            // The drag-drop helpers are per-dependency, so each consumer receives its own
            // instance.
            builder.RegisterType<DragDropHelper>().As<IDragDropHelper>();
            builder.RegisterType<FeedPaneDragDropHelper>().As<IFeedPaneDragDropHelper>();
            builder.RegisterType<PredefinedPackageCategoryCollection>().As<IPredefinedPackageCategoryCollection>().SingleInstance();
        }
    }
}
