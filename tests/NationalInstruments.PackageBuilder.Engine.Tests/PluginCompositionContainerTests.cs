using System.ComponentModel.Composition;
using Autofac.Core;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    /// <summary>
    /// An editor plug-in module, exported as the program's folder would hold one.
    /// </summary>
    [Export(typeof(IModule))]
    public class ExportedModule : Autofac.Module
    {
    }

    public class PluginCompositionContainerTests
    {
        [Fact]
        public void FindsTheExportsOfTheAssembliesInTheProgramsFolder()
        {
            using (var container = new PluginCompositionContainer())
            {
                Assert.Contains(container.PluginModules, module => module is ExportedModule);
                Assert.Contains(container.GetExportedValues<IPlugin>(), plugin => plugin is Plugins.Directory.Directory);
            }
        }
    }
}
