using System.Collections.Generic;
using Autofac.Core;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The plugins' own container modules, found by composition.
    /// </summary>
    public interface IPluginCompositionContainer
    {
        IEnumerable<IModule> PluginModules { get; }
    }
}
