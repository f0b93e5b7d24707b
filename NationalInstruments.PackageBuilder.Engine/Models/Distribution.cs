using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A distribution of a solution: its items under their target roots, its output directory and
    /// its plugin options.
    /// </summary>
    public abstract class Distribution : ModelBase, IDistribution
    {
        private string _displayName;
        private string _version = "1.0.0";
        private string _outputDirectory;

        /// <summary>
        /// The distribution takes the plugins' distribution options, with their declared values.
        /// </summary>
        protected Distribution(string name, ISolution solution, IPluginManager pluginManager)
            : base(name)
        {
            _displayName = name;
            Solution = solution;
            PluginConfigurationOptions = ConfigurationOption.CopyAll(pluginManager.InitializedPlugins.SelectMany(plugin => plugin.DistributionConfigurationOptions));
        }

        /// <summary>
        /// The solution the distribution belongs to.
        /// </summary>
        public ISolution Solution { get; }

        public string DisplayName
        {
            get => _displayName;
            set => Set(ref _displayName, value);
        }

        public string Version
        {
            get => _version;
            set => Set(ref _version, value);
        }

        public string OutputDirectory
        {
            get => _outputDirectory;
            set => Set(ref _outputDirectory, value);
        }

        public ObservableCollection<IDistributionItem> DistributionItems { get; } = new ObservableCollection<IDistributionItem>();

        public IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }

        /// <summary>
        /// Its items are deleted with it, so that their source items are free for another one.
        /// </summary>
        public void Delete()
        {
            Solution?.Distributions.Remove(this);
            foreach (var item in DistributionItems.ToList())
            {
                item.Delete();
            }
        }
    }
}
