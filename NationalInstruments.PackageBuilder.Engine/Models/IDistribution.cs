using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// Something the solution builds: its items, its output directory and its plugin options.
    /// </summary>
    public interface IDistribution : IModelBase
    {
        string DisplayName { get; set; }

        string Version { get; set; }

        string OutputDirectory { get; set; }

        ObservableCollection<IDistributionItem> DistributionItems { get; }

        IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }

        /// <summary>
        /// Removes the distribution from its solution.
        /// </summary>
        void Delete();
    }
}
