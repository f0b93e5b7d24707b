using Autofac;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Registers the engine's models: package relationships (through PackageRelationship.Factory)
    /// and the feeds, keyed by the feed interface they are created for.
    /// </summary>
    public class EngineModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<PackageRelationship>().As<IPackageRelationship>();
            builder.RegisterType<LocalFeed>().Keyed<IFeed>(typeof(ILocalFeed));
            builder.RegisterType<PackageInstaller>().Keyed<IFeed>(typeof(IPackageInstaller));
        }
    }
}
