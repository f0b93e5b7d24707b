namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Discovers input items (Builder.Discovery.cs), builds and cleans distribution groups
    /// (Builder.Build.cs) and deploys and cleans feeds (Builder.Feeds.cs).
    /// </summary>
    public partial class Builder : IBuilder
    {
        private readonly ILogger _logger;
        private readonly IDirectoryManager _directoryManager;
        private readonly ISolutionProvider _solutionProvider;

        public Builder(ILogger logger, IDirectoryManager directoryManager, ISolutionProvider solutionProvider)
        {
            _logger = logger;
            _directoryManager = directoryManager;
            _solutionProvider = solutionProvider;
        }
    }
}
