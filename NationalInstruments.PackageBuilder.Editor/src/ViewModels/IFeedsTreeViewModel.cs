using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Interface representing the tree structure of the feeds contained in an installer.
    /// </summary>
    public interface IFeedsTreeViewModel: IMirrorTreeViewModel<IFeedViewModel, IFeed>
    {
        /// <summary>
        /// Used to validate if a name is unique for a feed view model.
        /// </summary>
        /// <param name="feedViewModel">Current feed view model.</param>
        /// <param name="newName">Full path with the new name.</param>
        /// <returns>True if the name is unique.</returns>
        bool ValidateUniqueName(IFeedViewModel feedViewModel, string newName);
    }
}
