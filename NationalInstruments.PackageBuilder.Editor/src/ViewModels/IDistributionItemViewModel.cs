using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of distribution item
    /// </summary>
    public interface IDistributionItemViewModel : ITreeNodeViewModel
    {

        /// <summary>
        /// Target path of the distribution item.
        /// </summary>
        string DestinationPath { get; }

        /// <summary>
        /// Model of the distribution item
        /// </summary>
        IDistributionItem Model { get; }

        /// <summary>
        /// Determines if the distribution item is connected
        /// </summary>
        bool Connected { get; }

        /// <summary>
        /// Determines if the distribution item is copyable
        /// </summary>
        bool IsCopyable { get; }

        /// <summary>
        /// Determines if the distribution item is able to be renamed
        /// </summary>
        bool IsRenamable { get; }

        /// <summary>
        /// Determines if the item has a default name path
        /// </summary>
        bool HasDefaultName { get; set; }

        /// <summary>
        /// Clone this item to the new directory viewmodel
        /// </summary>
        /// <param name="newParent">parent of cloned item</param>
        /// <returns> the cloned item</returns>
        IDistributionItemViewModel Copy(IDistributionDirectoryItemViewModel newParent);

        /// <summary>
        /// Change the parent node of this item
        /// </summary>
        /// <param name="newParent">new parent</param>
        void ReParentNode(IDistributionDirectoryItemViewModel newParent);

        /// <summary>
        /// Move this item to the the new parent
        /// </summary>
        /// <param name="newParent">new parent</param>
        void AddToNode(IDistributionDirectoryItemViewModel newParent);

        /// <summary>
        /// Move this item to the new distribution
        /// </summary>
        /// <param name="newDistribution">new distribution</param>
        void MoveToDistribution(IDistribution newDistribution);

        /// <summary>
        /// Change the calculated target path to reflect a parent directories new path.
        /// </summary>
        /// <param name="newParentPath">the parent path that has been changed</param>
        void UpdatePath(string newParentPath);

        /// <summary>
        /// Vaildate that the new name for a file or directory is valid.
        /// A valid name has no '\\', or '/' characters in it. It also has to
        /// have some characters in it.
        /// </summary>
        /// <param name="name">desired name path</param>
        /// <returns>The fixed format of the name string, if it is valid.</returns>
        string ValidateName(string name);
    }
}
