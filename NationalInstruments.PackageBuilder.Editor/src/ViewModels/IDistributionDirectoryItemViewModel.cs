using DevExpress.Xpf.Grid;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model for a directory in a distribution
    /// </summary>
    public interface IDistributionDirectoryItemViewModel : IDistributionItemViewModel, IChildNodesSelector
    {
        /// <summary>
        /// Model for a directory in a distribution
        /// </summary>
        IDistributionDirectoryItem Model { get; }

        /// <summary>
        /// Determines whether the directory item is Root
        /// </summary>
        /// <returns>True if the item is the root directory item for a distribution.</returns>
        bool IsTargetRootDir { get; }

        /// <summary>
        /// Validates if the new name is a valid unique name.
        /// </summary>
        /// <param name="distributionItemViewModel">Distribution Item View Model of the tree</param>
        /// <param name="newName">Full target path name</param>
        /// <returns>Full target path with the new name updated.</returns>
        string ValidateUniqueName(IDistributionItemViewModel distributionItemViewModel, string newName);
    }
}
