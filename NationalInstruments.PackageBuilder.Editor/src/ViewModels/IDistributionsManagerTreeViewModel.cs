using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model handling display of the contents of the selected distribution
    /// </summary>
    public interface IDistributionsManagerTreeViewModel : IMirrorTreeViewModel<IDistributionViewModel, IDistribution>
    {
        /// <summary>
        /// Validates if the new name is a unique name
        /// </summary>
        /// <param name="distributionViewModel">Distribution View Model of the tree</param>
        /// <param name="newName">Full target path name</param>
        /// <returns>Full target path with the new name updated.</returns>
        string ValidateUniqueName(IDistributionViewModel distributionViewModel, string newName);
    }
}
