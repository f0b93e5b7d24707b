using NationalInstruments.PackageBuilder.Engine.Models;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// View model of the dialog used to add and edit custom executes.
    /// </summary>
    public interface ICustomExecutesDialogViewModel
    {
        /// <summary>
        /// Filtered view over the custom executes list that the dialog binds to.
        /// </summary>
        CustomExecutesFilterCollectionView Filter { get; set; }

        /// <summary>
        /// Backing list of custom executes that the dialog edits.
        /// </summary>
        CustomExecutesList CustomExecutesList { get; set; }

        /// <summary>
        /// Collection view bound as the root of the dialog's list display.
        /// </summary>
        ICollectionView Root { get; set; }

        /// <summary>
        /// Whether the edit pane accepts input; the view binds to it, so setters should raise
        /// change notifications.
        /// </summary>
        bool IsEditPaneEnabled { get; set; }

        /// <summary>
        /// Adds a new custom execute to the list.
        /// </summary>
        void Add();

        /// <summary>
        /// Determines whether a custom execute can be added.
        /// </summary>
        /// <returns>True if a custom execute can be added.</returns>
        bool CanAdd();

        /// <summary>
        /// Copies the selected custom executes.
        /// </summary>
        void Copy();

        /// <summary>
        /// Determines whether the selected custom executes can be copied.
        /// </summary>
        /// <returns>True if a custom execute can be copied.</returns>
        bool CanCopy();

        /// <summary>
        /// Cuts the selected custom executes.
        /// </summary>
        void Cut();

        /// <summary>
        /// Determines whether the selected custom executes can be cut.
        /// </summary>
        /// <returns>True if a custom execute can be cut.</returns>
        bool CanCut();

        /// <summary>
        /// Paste all the custom executes that have been copied and cut.
        /// </summary>
        void Paste();

        /// <summary>
        /// Determines whether the custom executes can be pasted.
        /// </summary>
        /// <returns>True if the custom executes can be pasted.</returns>
        bool CanPaste();

        /// <summary>
        /// Deletes the selected custom executes.
        /// </summary>
        void Delete();

        /// <summary>
        /// Determines whether a custom execute can be deleted.
        /// </summary>
        /// <returns>True if a custom execute can be deleted.</returns>
        bool CanDelete();

        /// <summary>
        /// Moves the selected custom executes up.
        /// </summary>
        void MoveUp();

        /// <summary>
        /// Determines whether a custom execute can be moved up.
        /// </summary>
        /// <returns>True if a custom execute can be moved up.</returns>
        bool CanMoveUp();

        /// <summary>
        /// Moves the selected custom executes down.
        /// </summary>
        void MoveDown();

        /// <summary>
        /// Determines whether a custom execute can be moved down.
        /// </summary>
        /// <returns>True if a custom execute can be moved down.</returns>
        bool CanMoveDown();

        /// <summary>
        /// Shows the help documentation.
        /// </summary>
        void Help();

        /// <summary>
        /// Determines whether the help document can be displayed.
        /// </summary>
        /// <returns>True if the help document can be displayed.</returns>
        bool CanHelp();

        /// <summary>
        /// Accepts the dialog's edits; follows the same command pattern as the other members, with
        /// CanConfirm gating it.
        /// </summary>
        void Confirm();

        /// <summary>
        /// Whether Confirm is currently allowed; the view uses it to enable the command.
        /// </summary>
        bool CanConfirm();
    }
}
