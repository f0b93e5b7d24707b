using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// The source root directories of the initialized plugins.
    /// </summary>
    public class SourceRootDirectoryMapper : RootDirectoryMapper<RootDirectory>, ISourceRootDirectoryMapper
    {
        private readonly Lazy<IPluginManager> _pluginManager;

        /// <summary>
        /// The plugin manager is read once the plugins are initialized: it initializes them with
        /// this mapper.
        /// </summary>
        public SourceRootDirectoryMapper(Lazy<IPluginManager> pluginManager)
        {
            _pluginManager = pluginManager;
        }

        public override IEnumerable<RootDirectory> RootDirectories =>
            _pluginManager.Value.InitializedPlugins.SelectMany(plugin => plugin.SourceRootDirectories);
    }
}
