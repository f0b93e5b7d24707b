/*
 * Wires the built Autofac container into the editor's UI. ConfigureApplication first points the
 * resolver delegate at the container. It then registers a DevExpress module for each pane, pairing
 * a view model interface and a view type with a region and key. Locators are configured next, and
 * modules are injected last, so every module is already registered before InjectModules runs.
 */
using System;
using Autofac;
using DevExpress.Mvvm.ModuleInjection;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor
{
    internal partial class EditorBootstrapper
    {
        /// <summary>
        /// Hands the built container to the XAML resolver and the module manager, then shows the
        /// panes in their regions.
        /// </summary>
        private void ConfigureApplication(IContainer container)
        {
            Resolver.Resolve = type => container.Resolve(type);
            RegisterModules(container);
            ConfigureLocators();
            InjectModules(container);
        }

        private static void RegisterModules(IContainer container)
        {
            // The manager comes from the same container that each module's view model is later
            // resolved from.
            var moduleManager = container.Resolve<IModuleManager>();

            // Each pane's view model comes from the container when the module is injected.
            void Register<TViewModel>(string region, string key, Type viewType) =>
                moduleManager.Register(region, new DevExpress.Mvvm.ModuleInjection.Module(key, () => container.Resolve<TViewModel>(), viewType));

            // Shell, left rail and right rail bottom hold one module each; source sub-views, right
            // rail top and bottom rail hold two each, told apart by key.
            Register<IShellViewModel>(Regions.Shell, Components.ShellModule, typeof(EditorShell));
            Register<ISourcePaneViewModel>(Regions.LeftRail, Panes.SourcePane, typeof(SourcePaneView));
            Register<ISourceLogicalViewModel>(Regions.SourcePaneSubViews, Panes.SourcePaneLogicalView, typeof(SourceLogicalView));
            Register<ISourcePhysicalViewModel>(Regions.SourcePaneSubViews, Panes.SourcePanePhysicalView, typeof(SourcePhysicalView));
            Register<IDistributionManagerPaneViewModel>(Regions.RightRailTop, Panes.DistributionsManagerPane, typeof(DistributionsManagerPaneView));
            Register<IFeedPaneViewModel>(Regions.RightRailTop, Panes.FeedsPane, typeof(FeedPaneView));
            Register<IPropertiesPaneViewModel>(Regions.RightRailBottom, Components.PropertiesPane, typeof(PropertiesPaneView));
            Register<ILogPaneViewModel>(Regions.BottomRail, Panes.LogPane, typeof(LogPaneView));
            Register<IErrorsPaneViewModel>(Regions.BottomRail, Panes.ErrorsPane, typeof(ErrorsPaneView));
        }
    }
}
