using Autofac;
using Xunit;

// Mono's runtime can crash when several test classes compose the plug-ins at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    /// <summary>
    /// The container as the editor's bootstrapper builds it, without the editor's own module
    /// (WPF).
    /// </summary>
    internal static class EngineContainer
    {
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<EngineModule>();
            var pluginCompositionContainer = new PluginCompositionContainer();
            builder.RegisterInstance(pluginCompositionContainer).As<IPluginCompositionContainer>().SingleInstance();
            foreach (var pluginModule in pluginCompositionContainer.PluginModules)
            {
                builder.RegisterModule(pluginModule);
            }
            return builder.Build();
        }
    }
}
