using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model for the root directory item in a distribution
    /// </summary>
    public interface IDistributionRootDirectoryItemViewModel : IDistributionDirectoryItemViewModel
    {
        /// <summary>
        /// Returns the path to use for the current distribution
        /// </summary>
        string SuggestedPath { get; }
    }
}
