/*
 * Shared contract for the source pane's sub views, each an item pane over source items with
 * drag-and-drop. A sub view links back to its owning pane and offers explorer and
 * show-in-all-panes commands with can-execute checks. It also takes pane-level requests: adding
 * input paths asynchronously with cancellation, and matching its selection to given model items.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    public interface ISourceSubViewModel :
        IPaneWithItemsViewModelBase<ISourceItemViewModel, ISourceItem>,
        ISupportDragAndDrop<ISourceItemViewModel, object>
    {
        ISourcePaneViewModel PaneViewModel { get; }

        void ShowInExplorer();
        bool CanShowInExplorer();

        void ShowInAllPanes();
        bool CanShowInAllPanes();

        #region Inbound and outbound communication methods
        // Pane to Source-level changes
        Task<IEnumerable<ISourceItem>> AddInputItemsAsync(IEnumerable<string> paths, CancellationToken token);

        void UpdateSelectionWithModelItems(IEnumerable<ISourceItem> modelItems);
        void OnSelectionChanged();
        #endregion
    }
}
