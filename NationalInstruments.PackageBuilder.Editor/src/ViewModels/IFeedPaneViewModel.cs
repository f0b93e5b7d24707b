using DevExpress.Mvvm;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Editor.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// Model representing a feed pane which contains all feeds of an installer plus information about the feed being viewed.
    /// </summary>
    public interface IFeedPaneViewModel: IPaneWithItemsViewModelBase<IFeedViewModel, IFeed>, IPaneWithCommandLocking, IPaneViewModelBase, ISupportSelection, ISupportParentViewModel, ISupportDragAndDrop<IFeedViewModel, ISelectableObject>
    {

        /// <summary>
        /// Mirrors the hierarchy of mounts and their contents
        /// </summary>
        IFeedsTreeViewModel FeedsTreeViewModels { get; }

        /// <summary>
        /// Adds a feed to the solution.
        /// </summary>
        /// <param name="feedType">Type of feed to add.</param>
        void AddFeed(Type feedType);

        /// <summary>
        /// Checks if feed can be added.
        /// </summary>
        /// <param name="feedType">Type of feed to add.</param>
        bool CanAddFeed(Type feedType);

        /// <summary>
        /// Creates a duplicate of the selected feed.
        /// </summary>
        void DuplicateFeed();

        /// <summary>
        /// Determines whether the selected feed can be duplicated.
        /// </summary>
        /// <returns>True if the selected feed can be duplicated.</returns>
        bool CanDuplicateFeed();

        /// <summary>
        /// Dialog to select packages to add to the currently selected installer, filter by source type if the installer only accepts certain types.
        /// </summary>
        /// <returns>Object to await on.</returns>
        System.Threading.Tasks.Task AddPackageFromExternalSourceAsync();

        /// <summary>
        /// Determines if a package can be added to the currently selected installer, filter by source type if the installer only accepts certain types.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanAddPackageFromExternalSourceAsync();

        /// <summary>
        ///  Places the mounts in the distribution and
        /// </summary>
        /// <returns>Object to await on.</returns>
        System.Threading.Tasks.Task DeployAllFeedsAsync();

        /// <summary>
        /// Determines if all mounts mounts can be deployed.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanDeployAllFeedsAsync();

        /// <summary>
        /// Prepares all distributions in the solution for installer creation.
        /// </summary>
        /// <returns>Object to await on.</returns>
        System.Threading.Tasks.Task BuildSolutionAsync();

        /// <summary>
        /// Determines if all distributions can be prepared for installer creation.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanBuildSolutionAsync();

        /// <summary>
        /// Cleans up all distributions included in the solution
        /// </summary>
        /// <returns>Object to await on.</returns>
        System.Threading.Tasks.Task CleanAllFeedsAsync();

        /// <summary>
        /// Determines if all distributions can be cleaned.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanCleanAllFeedsAsync();

        /// <summary>
        /// Clean up the distributions included in the solution and remove contents of Mounted folder.
        /// </summary>
        /// <returns>Object to await on.</returns>
        System.Threading.Tasks.Task CleanSolutionAsync();

        /// <summary>
        /// Determines if the solution can be cleaned.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanCleanSolutionAsync();

        /// <summary>
        /// Places the mounts in the distribution and
        /// </summary>
        /// <returns>Object to await on.</returns>
        System.Threading.Tasks.Task DeploySelectedFeedsAsync();

        /// <summary>
        /// Determines if all mounts mounts can be deployed.
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanDeploySelectedFeedsAsync();

        /// <summary>
        /// Opens explorer to the build directory.
        /// </summary>
        void OpenOutputLocation();

        /// <summary>
        /// Determines if it is possible to open explorer to the build directory
        /// </summary>
        /// <returns>True if supporty by the solution.</returns>
        bool CanOpenOutputLocation();

        /// <summary>
        /// Rename the selected feeds.
        /// </summary>
        void Rename();

        /// <summary>
        /// Determines if the item is renamable.
        /// </summary>
        /// <returns>True if the item is can be renamed.</returns>
        bool CanRename();

        /// <summary>
        /// Set or update the contstraint errors and warnings.
        /// </summary>
        void SetInputConstraintError(IInputConstraintInfo e);

        /// <summary>
        /// Determine if input contraint errors/warnings can be set on the items.
        /// </summary>
        /// <returns>True if the errors and warnings can be set.</returns>
        bool CanSetInputConstraintError(IInputConstraintInfo e);

        /// <summary>
        /// Add packages to a feed from the packages selector dialog.
        /// </summary>
        /// <param name="feed">The feed to add packages too.</param>
        /// <param name="packages">List of packages to add to the feed.</param>
        void AddPackages(IFeed feed, IEnumerable<IPackage> packages);


        /// <summary>
        /// Event that is fired when a new feed is added
        /// </summary>
        event EventHandler NewFeedAdded;
    }
}
