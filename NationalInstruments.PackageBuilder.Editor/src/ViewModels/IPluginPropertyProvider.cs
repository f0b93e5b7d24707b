/*
 * Exposes named plugin properties as a read-only dictionary, with methods to get or set a value by
 * name and to look up a named configuration option.
 */
using NationalInstruments.PackageBuilder.Engine.Models;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface IPluginPropertyProvider
    {
        IReadOnlyDictionary<string, object> PluginProperties { get; }
        void SetPluginPropertyValue(string name, object value);
        object GetPluginPropertyValue(string name);

        IConfigurationOption GetConfigurationOption(string name);
    }
}
