/*
 * Builds the Autofac container for the editor. It registers the engine and editor modules, then
 * each plugin module supplied by a PluginCompositionContainer. It builds the container and hands
 * it to ConfigureApplication before returning it to App. The class also holds helpers that point
 * the DevExpress view model locator at this assembly and inject the shell and pane views into
 * their regions.
 */
using NationalInstruments.Core;
using DevExpress.Xpf.Core;
using System.Windows;
using System.Windows.Controls;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Editor.Views;
using System.Reflection;
using System.Windows.Interop;
using System.Windows.Shell;
using Autofac;
using Autofac.Core;
using DevExpress.Mvvm.ModuleInjection;
using DevExpress.Mvvm;

namespace NationalInstruments.PackageBuilder.Editor
{
    internal partial class EditorBootstrapper
    {
        public IContainer Run()
        {
            var builder = new ContainerBuilder();
            ConfigureContainer(builder);
            // Registrations are fixed once Build runs, so every module must be added before this;
            // ConfigureApplication then works with the finished container.
            var container = builder.Build();
            ConfigureApplication(container);
            return container;
        }

        private static void ConfigureContainer(ContainerBuilder builder)
        {
            builder.RegisterModule<EngineModule>();
            builder.RegisterModule<EditorModule>();
            RegisterEditorPluginModules(builder);
        }

        private static void RegisterEditorPluginModules(ContainerBuilder builder)
        {
            // The instance that supplies the plugin modules is also registered as a singleton, so
            // consumers of IPluginCompositionContainer get the same plugin set that was registered
            // here.
            var pluginCompositionContainer = new PluginCompositionContainer();
            builder.RegisterInstance(pluginCompositionContainer)
                .As<IPluginCompositionContainer>()
                .SingleInstance();
            // Registered after EngineModule and EditorModule; Autofac makes the last registration
            // of a service its default, so a plugin module can replace a core registration.
            foreach (var pluginModule in pluginCompositionContainer.PluginModules)
            {
                builder.RegisterModule(pluginModule);
            }
        }

        private static void ConfigureLocators()
        {
            var assembly = typeof(App).Assembly;

            // Replaces the process-wide default locator, so view models are looked up only in the
            // editor assembly.
            DevExpress.Mvvm.ViewModelLocator.Default =
                new DevExpress.Mvvm.ViewModelLocator(new[]
                {
                    assembly
                });
        }

        private void InjectModules(IContainer container)
        {
            // The module manager comes from the built container, so the modules being injected
            // must already be registered.
            var moduleManager = container.Resolve<IModuleManager>();

            // Perform all view-to-shell injections.
            moduleManager.Inject(Regions.Shell, Components.ShellModule);
            // After the shell, each rail gets its panes, and RightRailTop and BottomRail each
            // receive two views.
            moduleManager.Inject(Regions.LeftRail, Panes.SourcePane);
            moduleManager.Inject(Regions.RightRailTop, Panes.DistributionsManagerPane);
            moduleManager.Inject(Regions.RightRailTop, Panes.FeedsPane);
            moduleManager.Inject(Regions.RightRailBottom, Components.PropertiesPane);
            moduleManager.Inject(Regions.BottomRail, Panes.LogPane);
            moduleManager.Inject(Regions.BottomRail, Panes.ErrorsPane);
        }
    }
}
