using System;
using Autofac;
using AutoMapper;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageManagement.Deployment;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Registers the engine's services (one shared instance each) and its models: distributions
    /// and feeds keyed by the interface they are created for, products keyed by the feed class
    /// that holds them, package relationships (through PackageRelationship.Factory) and the
    /// distribution items.
    /// </summary>
    public class EngineModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<PackageRelationship>().As<IPackageRelationship>();
            builder.RegisterType<LocalFeed>().Keyed<IFeed>(typeof(ILocalFeed));
            builder.RegisterType<PackageInstaller>().Keyed<IFeed>(typeof(IPackageInstaller));

            // The log, the disk, the solution and its file.
            builder.RegisterType<Logger>().As<ILogger>().SingleInstance();
            builder.RegisterType<FileSystemAccessor>().As<IFileSystemAccessor>().SingleInstance();
            builder.RegisterType<DirectoryManager>().As<IDirectoryManager>().SingleInstance();
            builder.RegisterType<EnvironmentAccessor>().As<IEnvironmentAccessor>().SingleInstance();
            builder.RegisterType<InternalLogPathProvider>().As<IInternalLogPathProvider>().SingleInstance();
            builder.RegisterType<EnabledFeatures>().SingleInstance();
            builder.RegisterType<SolutionProvider>().As<ISolutionProvider>().SingleInstance();
            builder.RegisterType<SolutionFile>();
            builder.RegisterType<Solution>();
            builder.RegisterType<Builder>().As<IBuilder>().SingleInstance();
            builder.RegisterType<Package>().Keyed<IDistribution>(typeof(IPackage));
            builder.RegisterType<SourceDistribution>().Keyed<IDistribution>(typeof(ISourceDistribution));
            builder.RegisterType<SystemLinkFeed>().Keyed<IFeed>(typeof(ISystemLinkFeed));
            builder.RegisterType<LocalFeedProduct>().Keyed<IProduct>(typeof(LocalFeed)).Keyed<IProduct>(typeof(SystemLinkFeed));
            builder.RegisterType<PackageInstallerProduct>().Keyed<IProduct>(typeof(PackageInstaller));
            builder.RegisterType<OnDiskInstallerProduct>().As<IOnDiskInstallerProduct>();
            builder.RegisterType<DistributionFileItem>().As<IDistributionFileItem>();
            builder.Register<Func<string, string, IDistributionDirectoryItem>>(c => (name, path) => new DistributionDirectoryItem(name, path));
            builder.Register<Func<IDistributionDirectoryItem, IDistributionDirectoryItem>>(c => other => new DistributionDirectoryItem(other));
            builder.Register<Func<string, string, IDistributionShortcutItem>>(c => (name, path) => new DistributionShortcutItem(name, path));
            builder.Register<Func<ITargetRootDirectory, IDistribution, IDistributionRootDirectoryItem>>(c => (root, distribution) => new DistributionRootDirectoryItem(root, distribution));
            // The package manager on this machine: installed packages and installer suites.
            builder.RegisterType<PackageManagerWrapper>().As<IPackageManagerWrapper<IPackage, IFeed>>().SingleInstance();
            // The editor maps a suite's product onto a new on-disk installer product; the
            // interface's members are read-only, so the map writes the class's.
            builder.Register(c => new MapperConfiguration(configuration =>
            {
                configuration.CreateMap<MediaProductDefinition, IOnDiskInstallerProduct>().As<OnDiskInstallerProduct>();
                configuration.CreateMap<MediaProductDefinition, OnDiskInstallerProduct>();
            })).SingleInstance();
            builder.Register(c => c.Resolve<MapperConfiguration>().CreateMapper()).As<IMapper>().SingleInstance();

            // The plugins, their services and the target roots.
            builder.RegisterType<PluginManager>().As<IPluginManager>().As<IDropBehaviorOverrides>().SingleInstance();
            builder.RegisterType<PluginService>().As<IPluginService>().SingleInstance();
            builder.RegisterType<TargetRootDirectoryMapper>().As<ITargetRootDirectoryMapper>().SingleInstance();
            builder.RegisterType<SourceRootDirectoryMapper>().As<ISourceRootDirectoryMapper>().SingleInstance();
        }
    }
}
