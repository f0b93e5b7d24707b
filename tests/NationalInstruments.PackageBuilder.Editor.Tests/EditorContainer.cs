/*
 * Builds an Autofac container for the editor tests in three steps: first the engine module, then
 * every IModule exported by a MEF catalog over one plug-in assembly, then the editor's
 * package-source and log view models. It also registers replacements for the message box and the
 * open file dialog that throw instead of showing, so a test that reaches either one fails.
 */
using System;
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
    /// and the log's entries need. Given from here: the message box and the open file dialog
    /// (their WPF ones do not load), and the plug-ins, composed from 002's assembly instead of the
    /// program's folder, where the DevExpress stand-in's WPF types stop the composition under Mono.
    /// </summary>
    internal static class EditorContainer
    {
        /// <summary>
        /// Each call builds a new container; the caller owns it and must dispose it, as the tests
        /// do in Dispose.
        /// </summary>
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<EngineModule>();
            var pluginCompositionContainer = new DirectoryPluginContainer();
            // Registered as one instance, so resolving IPluginCompositionContainer gives the same
            // object whose modules are registered below.
            builder.RegisterInstance(pluginCompositionContainer).As<IPluginCompositionContainer>().SingleInstance();
            // The plug-in modules have to be registered before Build, because the builder is
            // sealed once Build runs.
            foreach (var pluginModule in pluginCompositionContainer.PluginModules)
            {
                builder.RegisterModule(pluginModule);
            }

            builder.RegisterType<PackageSourceViewModelsFactory>().As<IPackageSourceViewModelsFactory>();
            // For each view model, Autofac constructs the type generated by DevExpress's
            // ViewModelSource rather than the class itself.
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(SelectablePackage))).As<ISelectablePackage>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(PackageSourceViewModel))).As<IPackageSourceViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(OnDiskSourceViewModel))).As<IOnDiskSourceViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(MediaProductViewModel))).As<IMediaProductViewModel>();
            builder.RegisterType(ViewModelSource.GetPOCOType(typeof(MediaSuiteViewModel))).As<IMediaSuiteViewModel>();
            builder.RegisterType<LogEntryViewModel>().As<ILogEntryViewModel>();
            builder.RegisterType<LogDetailsViewModel>().As<ILogDetailsViewModel>();
            builder.RegisterType<LogDetailDataViewModel>().As<ILogDetailDataViewModel>();
            // Any message box throws InvalidOperationException carrying its text, so a test that
            // reaches one fails and shows the message.
            builder.RegisterInstance(new UnansweredMessageBoxService()).As<IMessageBoxService>();
            // Showing the dialog throws with the dialog's Title, so no test can depend on a file
            // being picked.
            builder.RegisterType<UnshownOpenFileDialogService>().As<IOpenFileDialogServiceWrapper>();
            return builder.Build();
        }

        private sealed class DirectoryPluginContainer : CompositionContainer, IPluginCompositionContainer
        {
            /// <summary>
            /// The catalog covers only the assembly of Plugins.Directory.Directory. Its exports are
            /// read once and stored as lists, so enumerating them later does not query the
            /// container again.
            /// </summary>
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
                throw new InvalidOperationException(messageBoxText);
        }

        private sealed class UnshownOpenFileDialogService : IOpenFileDialogServiceWrapper
        {
            public bool Multiselect { get; set; }
            public bool RestorePreviouslySelectedDirectory { get; set; }
            public string InitialDirectory { get; set; }
            public string DefaultFileName { get; set; }
            public bool ValidateNames { get; set; }
            public bool AddExtension { get; set; }
            public bool ShowHelp { get; set; }
            public bool SupportMultiDottedExtensions { get; set; }
            public bool DereferenceLinks { get; set; }
            public string Filter { get; set; }
            public int FilterIndex { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// File is null and Files is empty, so this dialog never reports a chosen file.
            /// </summary>
            public IFileInfo File => null;
            public IEnumerable<IFileInfo> Files => Enumerable.Empty<IFileInfo>();

            public bool ShowDialog(string initialDirectory = null) => throw new InvalidOperationException(Title);

            public bool ShowDialog(Action<System.ComponentModel.CancelEventArgs> fileOK, string directoryName) => throw new InvalidOperationException(Title);
        }
    }
}
