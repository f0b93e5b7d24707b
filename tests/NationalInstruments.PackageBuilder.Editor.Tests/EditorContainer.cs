using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Autofac;
using Autofac.Core;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using NationalInstruments.PackageBuilder.Engine;

namespace NationalInstruments.PackageBuilder.Editor.Tests
{
    /// <summary>
    /// The container as the editor's bootstrapper builds it (the engine, then the plug-in modules),
    /// with the lines of the editor's own module (which names WPF types) that the package sources
    /// and the log's entries need. Given from here: the message box (its WPF one does not load) and the plug-ins, composed
    /// from 002's assembly instead of the program's folder, where the DevExpress stand-in's WPF
    /// types stop the composition under Mono.
    /// </summary>
    internal static class EditorContainer
    {
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<EngineModule>();
            var pluginCompositionContainer = new DirectoryPluginContainer();
            builder.RegisterInstance(pluginCompositionContainer).As<IPluginCompositionContainer>().SingleInstance();
            foreach (var pluginModule in pluginCompositionContainer.PluginModules)
            {
                builder.RegisterModule(pluginModule);
            }

            builder.RegisterType<PackageSourceViewModelsFactory>().As<IPackageSourceViewModelsFactory>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(SelectablePackage))).As<ISelectablePackage>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PackageSourceViewModel))).As<IPackageSourceViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(OnDiskSourceViewModel))).As<IOnDiskSourceViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(MediaProductViewModel))).As<IMediaProductViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(MediaSuiteViewModel))).As<IMediaSuiteViewModel>();
            builder.RegisterType<LogEntryViewModel>().As<ILogEntryViewModel>();
            builder.RegisterType<LogDetailsViewModel>().As<ILogDetailsViewModel>();
            builder.RegisterType<LogDetailDataViewModel>().As<ILogDetailDataViewModel>();
            builder.RegisterInstance(new UnansweredMessageBoxService()).As<IMessageBoxService>();
            return builder.Build();
        }

        private sealed class DirectoryPluginContainer : CompositionContainer, IPluginCompositionContainer
        {
            public DirectoryPluginContainer()
                : base(new AssemblyCatalog(typeof(Plugins.Directory.Directory).Assembly))
            {
                PluginModules = GetExportedValues<IModule>().ToList();
                Plugins = GetExportedValues<IPlugin>().ToList();
            }

            public IEnumerable<IModule> PluginModules { get; }

            public IEnumerable<IPlugin> Plugins { get; }
        }

        private sealed class UnansweredMessageBoxService : IMessageBoxService
        {
            public MessageResult Show(string messageBoxText, string caption, MessageButton button, MessageIcon icon, MessageResult defaultResult) =>
                throw new System.InvalidOperationException(messageBoxText);
        }
    }
}
