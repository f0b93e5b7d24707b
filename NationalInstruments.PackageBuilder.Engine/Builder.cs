using System;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Discovers input items (Builder.Discovery.cs), builds and cleans distribution groups
    /// (Builder.Build.cs) and deploys and cleans feeds (Builder.Feeds.cs).
    /// </summary>
    public partial class Builder : IBuilder
    {
        private readonly ILogger _logger;
        private readonly IPluginService _pluginService;
        private readonly IFileSystemAccessor _fileSystemAccessor;
        private readonly Lazy<IPluginManager> _pluginManager;

        /// <summary>
        /// The plugin manager is read when discovery starts: the plugins it initializes may hold
        /// the solution provider, whose solutions hold this builder.
        /// </summary>
        public Builder(ILogger logger, IPluginService pluginService, IFileSystemAccessor fileSystemAccessor, Lazy<IPluginManager> pluginManager)
        {
            _logger = logger;
            _pluginService = pluginService;
            _fileSystemAccessor = fileSystemAccessor;
            _pluginManager = pluginManager;
        }
    }
}
