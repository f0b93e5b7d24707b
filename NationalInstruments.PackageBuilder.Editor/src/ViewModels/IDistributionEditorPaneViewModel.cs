using NationalInstruments.PackageBuilder.Engine.Models;
using System;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model for the distribution editor pane
    /// </summary>
    public interface IDistributionEditorPaneViewModel : IPaneWithItemsViewModelBase<IDistributionItemViewModel, IDistributionItem>, IPaneWithCommandLocking, ISupportSelection, ISupportDragAndDrop<IDistributionItemViewModel, ITreeNodeViewModel>
    {
        /// <summary>
        /// List of distributions
        /// </summary>
        IDistributionItemsTreeViewModel DistributionItemsTreeViewModel { get; }

        /// <summary>
        /// View model for a distribution
        /// </summary>
        IDistributionViewModel DistributionViewModel { get; }

        /// <summary>
        /// Inserts a clone of the directory for the selected item into the distribution.
        /// </summary>
        void InsertDirectoryAsChild();

        /// <summary>
        /// Determines whether a clone of the directory for the selected item into the distribution.
        /// </summary>
        /// <returns>True if a new directory can be created in the current distribution.</returns>
        bool CanInsertDirectoryAsChild();

        /// <summary>
        /// Inserts a copy of a shortcut for the selected item into the distribution.
        /// </summary>
        /// <param name="target">target of the shortcut</param>
        void InsertShortcut(IDistributionItemViewModel target);

        /// <summary>
        /// Determines whether  a shortcut for the selected item can be inserted into the distribution.
        /// </summary>
        /// <param name="target">target of the shortcut</param>
        /// <returns>True if a new shortcut can be created in the current distribution.</returns>
        bool CanInsertShortcut(IDistributionItemViewModel target);

        /// <summary>
        /// Opens all the panes - so that all the selected items can be displayed
        /// </summary>
        void ShowInAllPanes();

        /// <summary>
        /// Determines if ShowInAllPanes can be called
        /// </summary>
        /// <returns>True if all panes can be shown</returns>
        bool CanShowInAllPanes();

        /// <summary>
        /// Cuts items with Cut command
        /// </summary>
        void Cut();

        /// <summary>
        /// Determines if a Cut command can be called
        /// </summary>
        /// <returns>True if cut can be called</returns>
        bool CanCut();

        /// <summary>
        /// Copies items with Copy command
        /// </summary>
        void Copy();

        /// <summary>
        /// Determines if a Copy command can be called
        /// </summary>
        /// <returns>True if Copy can be called</returns>
        bool CanCopy();

        /// <summary>
        /// Pastes items with Paste command
        /// </summary>
        void Paste();

        /// <summary>
        /// Determines if a Paste command can be called
        /// </summary>
        /// <returns>True if Paste can be called</returns>
        bool CanPaste();

        /// <summary>
        /// Renames items
        /// </summary>
        void Rename();

        /// <summary>
        /// Determines if a Rename command can be called
        /// </summary>
        /// <returns>True if Rename can be called</returns>
        bool CanRename();

        /// <summary>
        /// Removes all disconnected items from the pane.
        /// </summary>
        void RemoveAllDisconnectedItems();

        /// <summary>
        /// Determines whether any items are disconnected and removes them if true
        /// </summary>
        bool CanRemoveAllDisconnectedItems();

        /// <summary>
        /// Set or update the contstraint errors and warnings.
        /// </summary>
        void SetInputConstraintError(IInputConstraintInfo e);

        /// <summary>
        /// Determine if input contraint errors/warnings can be set on the items.
        /// </summary>
        bool CanSetInputConstraintError(IInputConstraintInfo e);

        /// <summary>
        /// Event that is fired when a new node with a defaut name has been added
        /// </summary>
        event EventHandler NewRenamableItemAdded;

    }
}
