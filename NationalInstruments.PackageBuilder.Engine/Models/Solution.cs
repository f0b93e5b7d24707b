using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A solution: its input items, its distributions, its feeds and the values of the plugins'
    /// solution options. Discovery (Solution.Inputs.cs) and analysis and build (Solution.Build.cs)
    /// are in the other parts of this class.
    /// </summary>
    public partial class Solution : ModelBase, ISolution
    {
        /// <summary>
        /// The name of a solution not saved yet.
        /// </summary>
        public const string DefaultName = "Solution";

        private readonly IBuilder _builder;
        private readonly IFileSystemAccessor _fileSystemAccessor;
        private readonly IPluginManager _pluginManager;
        private readonly ILogger _logger;

        /// <summary>
        /// The solution takes the plugins' solution options, with their declared values.
        /// </summary>
        public Solution(IPluginManager pluginManager, IBuilder builder, IFileSystemAccessor fileSystemAccessor, ILogger logger)
            : base(DefaultName)
        {
            _builder = builder;
            _fileSystemAccessor = fileSystemAccessor;
            _pluginManager = pluginManager;
            _logger = logger;
            PluginConfigurationOptions = ConfigurationOption.CopyAll(pluginManager.InitializedPlugins.SelectMany(plugin => plugin.SolutionConfigurationOptions));
        }

        /// <summary>
        /// The path of the solution file, null until the solution is saved or loaded.
        /// </summary>
        public string SaveLocation { get; internal set; }

        public ObservableCollection<ISourceItem> InputSourceItems { get; } = new ObservableCollection<ISourceItem>();

        public ObservableCollection<IDistribution> Distributions { get; } = new ObservableCollection<IDistribution>();

        public ObservableCollection<IFeed> Feeds { get; } = new ObservableCollection<IFeed>();

        public IObservableSet<ISourceItem> SourceItemsSet { get; } = new ObservableSet<ISourceItem>();

        /// <summary>
        /// The values of the plugins' solution options.
        /// </summary>
        public IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }

        public void AddDistribution(IDistribution distribution)
        {
            if (!Distributions.Contains(distribution))
            {
                Distributions.Add(distribution);
            }
        }

        public void DeleteFeed(IFeed feed)
        {
            Feeds.Remove(feed);
        }
    }
}
