using System.Collections.Generic;
using Autofac.Core;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The plugins' own container modules and the engine plugins, found by composition.
    /// </summary>
    public interface IPluginCompositionContainer
    {
        IEnumerable<IModule> PluginModules { get; }

        /// <summary>
        /// The parts exported as IPlugin, not initialized yet.
        /// </summary>
        IEnumerable<IPlugin> Plugins { get; }
    }
}
