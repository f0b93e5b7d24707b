/*
 * Hosts the drag-and-drop, selection and messaging behaviour shared by the sub-views of the inputs
 * (source) pane; derived classes only supply the reaction to solution changes. Dropped file paths
 * go to the parent source pane, which adds them to the model, while a dropped distribution item is
 * reconnected to the drop target. Both paths run inside a locked command and then select the
 * affected tree nodes. Messenger requests to show items are turned into tree nodes by a recursive
 * search of the tree view model and pushed into the pane selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.Core;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public abstract class SourceSubViewModelBase : PaneWithItemsViewModelBase<ISourceItemViewModel, ISourceItem>, ISourceSubViewModel
    {
        private readonly IFileSystemAccessor _fileSystemAccessor;
        private readonly IMessenger _messenger;

        /// <summary>
        /// The base pane receives the caption with an "Inputs - " prefix, so a caption of "Files"
        /// is shown as "Inputs - Files".
        /// </summary>
        protected SourceSubViewModelBase(string caption, Pane paneType, IPaneCommandDispatcher paneCommandDispatcher, ISourcePaneViewModel sourcePaneViewModel,
            IMirrorTreeViewModel<ISourceItemViewModel, ISourceItem> treeViewModel, IFileSystemAccessor fileSystemAccessor, IMessenger messenger, ICommandLockingService commandLockingService, 
            IDragDropHelper dragDropHelper, ISolutionProvider solutionProvider, ISelectionManager selectionManager, IPaneSelection paneSelection, ILogger logger)
            : base("Inputs - " + caption, paneType, paneCommandDispatcher, treeViewModel, selectionManager, paneSelection, messenger, commandLockingService, dragDropHelper)
        {
            PaneViewModel = sourcePaneViewModel;
            SolutionProvider = solutionProvider;
            Logger = logger;
            _fileSystemAccessor = fileSystemAccessor;
            _messenger = messenger;

            // Subscriptions are made here and are not removed anywhere in this class, so they last
            // as long as the solution provider and messenger hold this instance.
            SolutionProvider.PropertyChanged += SolutionProviderOnPropertyChanged;
            messenger.Register<ShowInSourcePaneMessage>(this, OnShowInSourceMessage);
            messenger.Register<ShowInAllPanesMessage>(this, OnShowInAllMessage);
        }

        protected abstract void SolutionProviderOnPropertyChanged(object sender, PropertyChangedEventArgs e);

        protected ILogger Logger { get; }

        // Provide direct access to solution provider for sub-view model use

        protected ISolutionProvider SolutionProvider { get; }

        public ISourcePaneViewModel PaneViewModel { get; }

        public override string BusyCaption => "Discovering dependencies...";

        public void ShowInExplorer()
        {
            // Uses the current item of the selection, so it is meaningful only when
            // CanShowInExplorer has confirmed a single, real item.
            string absolutePath = SourceItemTreeNode.AbsolutePath;
            // The path is wrapped in quotes so that paths with spaces reach explorer's /select
            // switch as one argument, which opens the containing folder with the item highlighted.
            System.Diagnostics.Process.Start("explorer.exe", "/select, \"" + absolutePath + "\"");
        }

        public bool CanShowInExplorer()
        {
            // Missing and virtual items have no file on disk for explorer to highlight, so they
            // are excluded.
            return (PaneSelection.IsSingleItem && !SourceItemTreeNode.IsMissing && !SourceItemTreeNode.IsVirtual);
        }

        public void ShowInAllPanes()
        {
            _messenger.Send(new ShowInAllPanesMessage(PaneSelection.SelectedItems.ToList()));
        }

        public bool CanShowInAllPanes()
        {
            // An empty selection never enables the command; otherwise every selected item must be
            // a source item view model backed by a model.
            if (!PaneSelection.IsEmpty)
            {
                return PaneSelection.SelectedItems.All(item => ((SourceItemViewModel)item).Model != null);
            }
            return false;
        }

        public async Task<IEnumerable<ISourceItem>> AddInputItemsAsync(IEnumerable<string> paths, CancellationToken token)
        {
            return await PaneViewModel.AddDiscoverableFilesAndFoldersAsync(paths, token);
        }

        public void UpdateSelectionWithModelItems(IEnumerable<ISourceItem> modelItems)
        {
            IList<ITreeNodeViewModel> treeNodes = GetTreeNodesForModelItems(modelItems);
            PaneSelection.UpdateSelection(treeNodes.Cast<ISelectableObject>().ToArray());
        }

        public void OnSelectionChanged()
        {
            // Only the active sub-view reports to the parent pane, so inactive sub-views never
            // overwrite what the pane treats as the current selection.
            if (IsActive)
            {
                PaneViewModel.ActiveSubViewSelectionChanged(this);
            }
        }

        public void StartDrag(IStartDragInfo dragInfo)
        {
            var allowDrag = !PaneSelection.IsEmpty;
            dragInfo.SetAllowDrag(allowDrag);

            if (allowDrag)
            {
                DragDropHelper.BeginDrag();
            }
        }

        public void DragOver(IDragOverInfo<ISourceItemViewModel, object> dragInfo)
        {
            var dragDropType = DragDropType.NotAllowed;

            var draggedItems = dragInfo.DraggedItems;
            var target = dragInfo.Target;

            // Two kinds of payload are accepted: file system paths that all exist give Move, and
            // exactly one distribution item that can be validly reconnected to the target gives
            // Link. Anything else, including a path list with one missing path, stays NotAllowed.
            if (draggedItems != null && draggedItems.Any())
            {
                if (draggedItems is IEnumerable<string> && draggedItems.Cast<string>().All(path => _fileSystemAccessor.PathExists(path)))
                {
                    dragDropType = DragDropType.Move;
                }
                else
                {
                    var dropItemViewModels = draggedItems.OfType<IDistributionItemViewModel>();
                    if (dropItemViewModels.Count() == 1)
                    {
                        var distributionItemViewModel = dropItemViewModels.First();
                        if (DistributionEditorPaneUtilities.IsValidDistributionItemReconnection(target, distributionItemViewModel))
                        {
                            dragDropType = DragDropType.Link;
                        }
                    }
                }
            }

            dragInfo.SetDragDropType(dragDropType);
        }

        public void Drop(IDropItemsInfo<ISourceItemViewModel, object> dropInfo)
        {
            // Drop handling is started and not awaited, so the drag-drop callback returns at once
            // while the work continues in the command queue.
            Core.AsyncHelpers.IgnoreAwait(QueueDropAsync(dropInfo));
        }

        public void CompleteDrag()
        {
            DragDropHelper.EndDrag();
        }

        private ISourceItemViewModel SourceItemTreeNode => (ISourceItemViewModel) PaneSelection.CurrentItem;

        private async Task QueueDropAsync(IDropItemsInfo<ISourceItemViewModel, object> dropInfo)
        {
            // Drops that start inside this pane, or carry no items, skip the command entirely.
            DragDropHelper.BeginDrop();
            if (dropInfo.DroppedItems != null && dropInfo.DragInitiatedOutsidePane)
            {
                var droppedItems = dropInfo.DroppedItems;
                IEnumerable<ISelectableObject> newItemsToSelect = Enumerable.Empty<ISelectableObject>();
                // newItemsToSelect is captured by the lambda and reassigned inside it, so EndDrop
                // sees the items chosen by whichever branch ran. A payload of neither kind leaves
                // it empty.
                var dropCommand = new LockingCommand(async token =>
                    {
                        if (droppedItems is IEnumerable<string>)
                        {
                            var modelItems = await AddInputItemsAsync(droppedItems as IEnumerable<string>, token);
                
                            // When files or folders are dropped, we want to select them 
                            newItemsToSelect = GetTreeNodesForModelItems(modelItems);
                            // Making this sub-view active lets its new selection be reported to
                            // the parent pane through OnSelectionChanged.
                            IsActive = true;
                        }
                        else if (droppedItems is IEnumerable<IDistributionItemViewModel>)
                        {
                            foreach (IDistributionItemViewModel distributionItem in droppedItems as IEnumerable<IDistributionItemViewModel>)
                            {
                                // Each dropped distribution item is pointed at the target's model;
                                // the log line records destination and source path for each one.
                                distributionItem.Model.Reconnect(dropInfo.Target.Model);
                                Logger.Info($"Reconnected {distributionItem.DestinationPath} to {dropInfo.Target.AbsolutePath}.");
                            }

                            // When a distribution item is dropped, we want to select its new targeted source location.
                            newItemsToSelect = new[] { dropInfo.Target };
                        }

                        DragDropHelper.EndDrop(newItemsToSelect);
                    },
                   Pane.SourcePane);

                // Running through the locking service queues the drop with other locked commands
                // instead of letting it run alongside them.
                await CommandLockingService.ExecuteCommandAsync(dropCommand);
            }
        }

        private void OnShowInAllMessage(ShowInAllPanesMessage message)
        {
            // Distribution file items are mapped to the source item they come from, and source
            // items to their own model. Other payload types are dropped, so selecting in all panes
            // highlights only the matching inputs here.
            var modelItemsToSelect = message.Payload.Where(selectable => selectable is IDistributionFileItemViewModel)
                                                    .Select(selectable => ((IDistributionFileItemViewModel) selectable).Model.SourceItem)
                                                    .Concat(message.Payload.Where(selectable => selectable is SourceItemViewModel)
                                                                           .Select(selectable => ((SourceItemViewModel) selectable).Model));
            var treeNodesToSelect = GetTreeNodesForModelItems(modelItemsToSelect).Cast<ISelectableObject>().ToArray();
            PaneSelection.UpdateSelection(treeNodesToSelect);
        }

        private void OnShowInSourceMessage(ShowInSourcePaneMessage message)
        {
            var modelItemsToSelect = message.Payload;
            UpdateSelectionWithModelItems(modelItemsToSelect);
        }

        /// <summary>
        /// Each model item is searched from the root of the tree, and matches are appended in the
        /// order the items arrive. An item with no node adds nothing, so the result can be shorter
        /// than the input.
        /// </summary>
        private IList<ITreeNodeViewModel> GetTreeNodesForModelItems(IEnumerable<ISourceItem> modelItemsToSelect)
        {
            IList<ITreeNodeViewModel> treeNodesToSelect = new List<ITreeNodeViewModel>();
            foreach (var modelItemToSelect in modelItemsToSelect)
            {
                FindTreeNodesForModelItem(TreeViewModel, modelItemToSelect, ref treeNodesToSelect);
            }

            return treeNodesToSelect;
        }

        /// <summary>
        /// Depth-first search comparing each node's model with the target by Equals. A match stops
        /// the scan of the remaining siblings at that level, but the caller's loop over the parent
        /// level goes on.
        /// </summary>
        private void FindTreeNodesForModelItem(IEnumerable<ISourceItemViewModel> treeNodes, ISourceItem itemToFind, ref IList<ITreeNodeViewModel> matchingNodesFound)
        {
            foreach (var treeNode in treeNodes)
            {
                var vm = treeNode as ISourceItemViewModel;
                if (Equals(vm.Model, itemToFind))
                {
                    matchingNodesFound.Add(vm);
                    break;
                }
                    
                if (treeNode.HasChildren)
                {
                    // Children are searched before the next sibling, so nested nodes are found at
                    // any depth.
                    FindTreeNodesForModelItem(treeNode.Children.Cast<ISourceItemViewModel>(), itemToFind, ref matchingNodesFound);
                }
            }
        }
    }
}
