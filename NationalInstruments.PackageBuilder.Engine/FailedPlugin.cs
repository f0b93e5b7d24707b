/*
 * Implements every IPlugin member as a no-op, so a failed plugin can stay in the plugin list
 * beside working ones with only its names and the exception left. Sequence members give empty
 * sequences, the two service properties give null, the hooks return at once and
 * DiscoverDependencies reports failure. Instances share nothing, and no member depends on another
 * being called first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// Stands in the plugin list for a plugin that failed, with the exception it failed with. It
    /// keeps the plugin's names and takes part in nothing: it supports no files, discovers nothing
    /// and adds nothing.
    /// </summary>
    public class FailedPlugin : IPlugin
    {
        /// <summary>
        /// Stores the three values as given, without checks; a null name or exception is kept as
        /// null.
        /// </summary>
        public FailedPlugin(string name, string productName, Exception exception)
        {
            Name = name;
            ProductName = productName;
            Exception = exception;
        }

        public Exception Exception { get; }

        public string Name { get; }

        public string ProductName { get; }

        /// <summary>
        /// Null rather than a service, so code that reads FileSystemAccessor or PluginService from
        /// any plugin must check for null before using it.
        /// </summary>
        public IFileSystemAccessor FileSystemAccessor => null;

        public IPluginService PluginService => null;

        public IEnumerable<string> FileExtensions => Enumerable.Empty<string>();

        public IEnumerable<Tuple<string, string>> FileExtensionsThatAreNotDiscoverable => Enumerable.Empty<Tuple<string, string>>();

        public IEnumerable<RootDirectory> SourceRootDirectories => Enumerable.Empty<RootDirectory>();

        public IEnumerable<TargetRootDirectory> TargetRootDirectories => Enumerable.Empty<TargetRootDirectory>();

        /// <summary>
        /// Each option list is a new, empty, writable List per instance, so anything added to it
        /// stays in this instance and no member here reads it.
        /// </summary>
        public List<IConfigurationOption> SolutionConfigurationOptions { get; } = new List<IConfigurationOption>();

        public List<IConfigurationOption> SourceItemConfigurationOptions { get; } = new List<IConfigurationOption>();

        public List<IConfigurationOption> DistributionConfigurationOptions { get; } = new List<IConfigurationOption>();

        public List<IConfigurationOption> DistributionItemConfigurationOptions { get; } = new List<IConfigurationOption>();

        public IEnumerable<LogEntryPayload> GetBuildSummary() => Enumerable.Empty<LogEntryPayload>();

        /// <summary>
        /// The services are dropped, so Initialize leaves the plugin unchanged and can be called
        /// any number of times.
        /// </summary>
        public void Initialize(ISourceRootDirectoryMapper sourceRootDirectoryMapper, ITargetRootDirectoryMapper targetRootDirectoryMapper, IFileSystemAccessor fileSystemAccessor, ISolutionProvider solutionProvider, ILogger logger, IPluginService pluginService)
        {
        }

        public IEnumerable<CommandLineParameter> GetCommandLineParameters() => Enumerable.Empty<CommandLineParameter>();

        public void UpdateDistributionName(IList<IConfigurationOptionValue> optionValues, string oldDistributionName, string newDistributionName)
        {
        }

        public void UpdateArchitecture(IList<IConfigurationOptionValue> optionValues, IPackage package, IEnumerable<IRequiredTargetMove> requiredMoves)
        {
        }

        public void PreDiscovery(CancellationToken token)
        {
        }

        public void PostDiscovery(CancellationToken token)
        {
        }

        /// <summary>
        /// Sets sourceItem to null and returns false for any path, token or creator;
        /// sourceItemCreator is never called, so nothing is added to the discovery.
        /// </summary>
        public bool DiscoverDependencies(string path, ISourceItemCreator sourceItemCreator, CancellationToken token, out ISourceItem sourceItem)
        {
            sourceItem = null;
            return false;
        }

        public IEnumerable<string> GetDefaultPathExclusions() => Enumerable.Empty<string>();

        public IEnumerable<CompanyProduct> GetDefaultCompanyProductExclusions() => Enumerable.Empty<CompanyProduct>();

        public IEnumerable<string> GetDefaultProtectedDirectories() => Enumerable.Empty<string>();

        public IEnumerable<IAnalysisRule<IDistributionGroup>> GetAnalysisRules() => Enumerable.Empty<IAnalysisRule<IDistributionGroup>>();

        /// <summary>
        /// Both build hooks ignore the group, the stage path and the token, so they add nothing to
        /// a build and never throw on cancellation.
        /// </summary>
        public void BuildPreCopy(IDistributionGroup distributionGroup, CancellationToken token)
        {
        }

        public void BuildPostCopy(IDistributionGroup distributionGroup, string stageDirectoryFullPath, CancellationToken token)
        {
        }

        public void SolutionConfigurationOptionsChanged(IDialogConfigurationOptionValues dialogOptionValues)
        {
        }
    }
}
