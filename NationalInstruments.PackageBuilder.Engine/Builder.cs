/*
 * Holds the services that every Builder method shares; the constructor stores them once, and
 * because the fields are readonly each call uses the same instances.
 */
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
        private readonly IPluginManager _pluginManager;
        /// <summary>
        /// Resolves output locations; for a feed server it returns the server's address rather than
        /// a folder path.
        /// </summary>
        private readonly IDirectoryManager _directoryManager;
        /// <summary>
        /// Its Solution is read at each use, so a feed's packages are matched against whichever
        /// solution is open at that moment.
        /// </summary>
        private readonly ISolutionProvider _solutionProvider;

        public Builder(ILogger logger, IPluginService pluginService, IFileSystemAccessor fileSystemAccessor, IPluginManager pluginManager,
            IDirectoryManager directoryManager, ISolutionProvider solutionProvider)
        {
            _logger = logger;
            _pluginService = pluginService;
            _fileSystemAccessor = fileSystemAccessor;
            _pluginManager = pluginManager;
            _directoryManager = directoryManager;
            _solutionProvider = solutionProvider;
        }
    }
}
