using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    /// <summary>
    /// A file in a distribution, built from a source item.
    /// </summary>
    public interface IDistributionFileItem : IDistributionItem
    {
        string SourceAbsolutePath { get; }

        IEnumerable<IConfigurationOption> PluginConfigurationOptions { get; }

        bool ActiveXServer { get; set; }

        bool CreateProgramItem { get; set; }

        bool InstallToGac { get; set; }

        bool ProcessDuringStaging { get; set; }
    }
}
