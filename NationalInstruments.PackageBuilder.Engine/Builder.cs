namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Discovers input items (Builder.Discovery.cs), builds and cleans distribution groups
    /// (Builder.Build.cs) and deploys and cleans feeds (Builder.Feeds.cs).
    /// </summary>
    public partial class Builder : IBuilder
    {
        private readonly ILogger _logger;

        public Builder(ILogger logger)
        {
            _logger = logger;
        }
    }
}
