using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A file in a distribution, built from a source item.
    /// </summary>
    public interface IDistributionFileItem
    {
        string SourceAbsolutePath { get; }

        ISourceItem SourceItem { get; }

        IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }
    }
}
