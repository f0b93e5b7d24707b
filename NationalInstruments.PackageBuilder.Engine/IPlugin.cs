using System;
using System.Collections.Generic;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A plugin the plugin manager finds through MEF (exported as IPlugin). It discovers the
    /// dependencies of the files it supports and takes part in analysis and build.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// Short descriptive name of the plugin.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Short name of the product, used in help dialog.
        /// </summary>
        string ProductName { get; }

        IFileSystemAccessor FileSystemAccessor { get; }

        IPluginService PluginService { get; }

        /// <summary>
        /// The file extensions that this plugin supports.
        /// </summary>
        IEnumerable<string> FileExtensions { get; }

        /// <summary>
        /// The file extensions (with a description) that are copied as is, without discovery.
        /// </summary>
        IEnumerable<Tuple<string, string>> FileExtensionsThatAreNotDiscoverable { get; }

        IEnumerable<RootDirectory> SourceRootDirectories { get; }

        IEnumerable<TargetRootDirectory> TargetRootDirectories { get; }

        List<IConfigurationOption> SolutionConfigurationOptions { get; }

        List<IConfigurationOption> SourceItemConfigurationOptions { get; }

        List<IConfigurationOption> DistributionConfigurationOptions { get; }

        List<IConfigurationOption> DistributionItemConfigurationOptions { get; }

        /// <summary>
        /// Entries the plugin adds to the build summary.
        /// </summary>
        IEnumerable<LogEntryPayload> GetBuildSummary();

        /// <summary>
        /// Hands the plugin the services it works with. Called before any discovery.
        /// </summary>
        void Initialize(ISourceRootDirectoryMapper sourceRootDirectoryMapper, ITargetRootDirectoryMapper targetRootDirectoryMapper, IFileSystemAccessor fileSystemAccessor, ISolutionProvider solutionProvider, ILogger logger, IPluginService pluginService);

        IEnumerable<CommandLineParameter> GetCommandLineParameters();

        void UpdateDistributionName(IList<IConfigurationOptionValue> optionValues, string oldDistributionName, string newDistributionName);

        void UpdateArchitecture(IList<IConfigurationOptionValue> optionValues, IPackage package, IEnumerable<IRequiredTargetMove> requiredMoves);

        void PreDiscovery(CancellationToken token);

        void PostDiscovery(CancellationToken token);

        /// <summary>
        /// Discovers the dependencies of the item at path, adding them through sourceItemCreator.
        /// </summary>
        /// <returns>True if the item was successfully discovered; otherwise false.</returns>
        bool DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem sourceItem);

        IEnumerable<string> GetDefaultPathExclusions();

        IEnumerable<CompanyProduct> GetDefaultCompanyProductExclusions();

        IEnumerable<string> GetDefaultProtectedDirectories();

        IEnumerable<IAnalysisRule<IDistributionGroup>> GetAnalysisRules();

        void BuildPreCopy(IDistributionGroup distributionGroup, CancellationToken token);

        void BuildPostCopy(IDistributionGroup distributionGroup, string stageDirectoryFullPath, CancellationToken token);

        void SolutionConfigurationOptionsChanged(IDialogConfigurationOptionValues dialogOptionValues);
    }
}
