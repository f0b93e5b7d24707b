using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using Autofac.Core;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Composes the parts that the assemblies in the program's folder export. The plugins'
    /// container modules are those exported as IModule; the engine plugins those exported as
    /// IPlugin.
    /// </summary>
    public class PluginCompositionContainer : CompositionContainer, IPluginCompositionContainer
    {
        public PluginCompositionContainer()
            : base(new DirectoryCatalog(AppDomain.CurrentDomain.BaseDirectory))
        {
            PluginModules = GetExportedValues<IModule>().ToList();
            Plugins = GetExportedValues<IPlugin>().ToList();
        }

        public IEnumerable<IModule> PluginModules { get; }

        public IEnumerable<IPlugin> Plugins { get; }
    }
}
