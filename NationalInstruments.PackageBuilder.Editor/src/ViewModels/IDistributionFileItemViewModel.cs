using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of a file in a distribution
    /// </summary>
    public interface IDistributionFileItemViewModel : IDistributionItemViewModel, IPluginPropertyProvider
    {
        /// <summary>
        /// Model of the PluginPropertyProvider
        /// </summary>
        IDistributionFileItem Model { get; }

        /// <summary>
        /// Path of the distribution file item on the host system
        /// </summary>
        string SourceAbsolutePath { get; }

        /// <summary>
        /// Flag that determines if there is an active X server
        /// </summary>
        bool ActiveXServer { get; set; }

        /// <summary>
        /// Flag that determines if there is program item.
        /// </summary>
        bool CreateProgramItem { get; set; }

        /// <summary>
        /// Flag that determines if the distribution item is installed into the gac
        /// </summary>
        bool InstallToGac { get; set; }

        /// <summary>
        /// Flag that determines if the distribution item will be processed during staging
        /// </summary>
        bool ProcessDuringStaging { get; set; }
    }
}
