using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Hands a path to the plugin that supports it. A file is discoverable when a plugin lists
    /// its extension among its FileExtensions and none lists it among the extensions that are not
    /// discoverable. Extensions are compared ignoring case and a leading period.
    /// </summary>
    public class PluginService : IPluginService
    {
        private readonly Lazy<IPluginManager> _pluginManager;

        /// <summary>
        /// The plugin manager is read once the plugins are initialized: it initializes them with
        /// this service.
        /// </summary>
        public PluginService(Lazy<IPluginManager> pluginManager)
        {
            _pluginManager = pluginManager;
        }

        private IEnumerable<IPlugin> Plugins => _pluginManager.Value.InitializedPlugins.ToList();

        public bool IsFileDiscoverable(string path, out string fileExtension)
        {
            fileExtension = NiLongPath.GetExtension(path);
            return GetOwner(fileExtension) != null;
        }

        /// <summary>
        /// A discoverable file goes to the plugin that supports its extension; any other path
        /// (such as a folder) to each plugin in turn until one discovers it. A plugin that throws
        /// is failed and the discovery fails with a DiscoveryException.
        /// </summary>
        public bool DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem sourceItem)
        {
            sourceItem = null;
            var owner = GetOwner(NiLongPath.GetExtension(path));
            foreach (var plugin in owner != null ? new[] { owner } : Plugins)
            {
                try
                {
                    // A plugin that gives no item leaves the path to the next one; one that gives
                    // an item owns the path, whether or not all of it was discovered.
                    if (plugin.DiscoverDependencies(path, sourceItemCreator, token, out sourceItem))
                    {
                        return true;
                    }
                    if (sourceItem != null)
                    {
                        return false;
                    }
                }
                catch (Exception e) when (_pluginManager.Value.HandlePluginExceptionAndFailPluginIfNecessary(e, plugin, out var failureMessage))
                {
                    throw new DiscoveryException(failureMessage.Message, e);
                }
            }
            return false;
        }

        private IPlugin GetOwner(string fileExtension)
        {
            if (string.IsNullOrEmpty(fileExtension))
            {
                return null;
            }
            var plugins = Plugins;
            if (plugins.SelectMany(plugin => plugin.FileExtensionsThatAreNotDiscoverable).Any(extension => SameExtension(extension.Item1, fileExtension)))
            {
                return null;
            }
            return plugins.FirstOrDefault(plugin => plugin.FileExtensions.Any(extension => SameExtension(extension, fileExtension)));
        }

        private static bool SameExtension(string extension, string other)
        {
            return extension.TrimStart('.').EqualsIgnoreCase(other.TrimStart('.'));
        }
    }
}
