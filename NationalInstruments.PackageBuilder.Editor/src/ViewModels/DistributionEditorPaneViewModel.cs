/*
 * Backs the pane that edits one distribution's item tree. It exposes paired commands (an action
 * and its Can check) for removing, inserting, cutting, copying, pasting and renaming items, plus
 * the drag and drop handlers. Drops from outside the pane made only of source items go through
 * DropFromInputPane, which inserts new distribution items or reconnects a disconnected item. All
 * other drops go through DropFromWithinDistributionEditorPane, which reparents existing items.
 * Both drop paths can first build the root's suggested directory path and then retarget the drop
 * through a ref parameter. Messenger messages and the distribution's PropertyChanged events keep
 * the selection, caption and targets in step with the rest of the editor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using static NationalInstruments.PackageBuilder.Editor.Views.Pane;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// DevExpress generates a proxy for POCO view models, turning public methods and their matching
    /// Can methods into bindable commands.
    /// </summary>
    [POCOViewModel]
    public class DistributionEditorPaneViewModel : PaneWithItemsViewModelBase<IDistributionItemViewModel, IDistributionItem>, IDistributionEditorPaneViewModel
    {
        /// <summary>
        /// Used to send ShowInAllPanes and ShowInSourcePane messages; the constructor also
        /// registers with it to receive ShowInAllPanes.
        /// </summary>
        private readonly IMessenger _messenger;

        /// <summary>
        /// Holds cloned items keyed by the IDistributionItemViewModel type name. Copy writes to it,
        /// and Paste reads it and then clears it.
        /// </summary>
        private readonly IViewModelClipboardService _viewModelClipboardService;
        private readonly ITreeImageSelector _imageSelector;

        /// <summary>
        /// Filled on the first read of CaptionImage and returned unchanged on every later read.
        /// </summary>
        private ImageSource _captionImage;
        private readonly ILogger _logger;
        /// <summary>
        /// Passed to FilterDrop when items are moved within the pane.
        /// </summary>
        private readonly IPluginManager _pluginManager;

        /// <summary>
        /// Raised by InsertDirectoryAsChild and InsertShortcut once the new item has been selected.
        /// </summary>
        public event EventHandler NewRenamableItemAdded;

        /// <summary>
        /// The base class receives the distribution's name and its item tree view model, so
        /// TreeViewModel is that tree.
        /// </summary>
        public DistributionEditorPaneViewModel(IPaneCommandDispatcher paneCommandDispatcher,
            IDistributionViewModel distributionViewModel,
            ISelectionManager selectionManager,
            IPaneSelection paneSelection,
            IMessenger messenger,
            ICommandLockingService commandLockingService,
            IDragDropHelper dragDropHelper,
            IViewModelClipboardService viewModelClipboardService,
            ITreeImageSelector imageSelector,
            ILogger logger,
            IPluginManager pluginManager)
            : base(distributionViewModel.Name,
                   DistributionEditorPane,
                   paneCommandDispatcher,
                   distributionViewModel.DistributionItemsTreeViewModel,
                   selectionManager,
                   paneSelection,
                   messenger,
                   commandLockingService,
                   dragDropHelper)
        {
            DistributionViewModel = distributionViewModel;

            // Lets a rename refresh Caption and an architecture change refresh the tree's targets.
            distributionViewModel.PropertyChanged += DistributionViewModelOnPropertyChanged;
            _messenger = messenger;
            _viewModelClipboardService = viewModelClipboardService;
            _imageSelector = imageSelector;
            _logger = logger;
            _pluginManager = pluginManager;
            messenger.Register<ShowInAllPanesMessage>(this, OnShowInAllMessage);
        }

        /// <summary>
        /// A cast of the base TreeViewModel, which the constructor supplies from
        /// distributionViewModel.DistributionItemsTreeViewModel.
        /// </summary>
        public IDistributionItemsTreeViewModel DistributionItemsTreeViewModel => TreeViewModel as IDistributionItemsTreeViewModel;
        public IDistributionViewModel DistributionViewModel { get; }

        public override string Caption => DistributionViewModel.Name;

        /// <summary>
        /// Chooses the source-distribution icon when the model is an ISourceDistribution and the
        /// package icon otherwise.
        /// </summary>
        public ImageSource CaptionImage
        {
            get
            {
                if (_captionImage != null)
                {
                    return _captionImage;
                }

                var type = NodeType.Nipkg;
                if (DistributionViewModel.Model is ISourceDistribution)
                {
                    type = NodeType.SourceDistribution;
                }

                _captionImage = _imageSelector.GetImageByNodeType(type);

                return _captionImage;
            }
        }

        public override void RemoveSelectedItems()
        {
            // Copied to an array first, so the list being deleted does not depend on a selection
            // that the deletion and ClearSelection change.
            var itemsToRemove = PaneSelection.SelectedItems.Cast<IDistributionItemViewModel>().ToArray();
            RemoveItems(itemsToRemove);
            PaneSelection.ClearSelection();
        }

        /// <summary>
        /// Target root directories can never be removed. A non-directory item gives null, and the
        /// fallback of false lets it pass.
        /// </summary>
        public override bool CanRemoveSelectedItems()
        {
            return !IsLocked
                   && !PaneSelection.IsEmpty
                   && PaneSelection.SelectedItems.All(item => !((item as IDistributionDirectoryItemViewModel)?.IsTargetRootDir ?? false));
        }

        public void InsertDirectoryAsChild()
        {
            // Relies on CanInsertDirectoryAsChild having ensured a single selected directory; any
            // other item would make this cast throw.
            var selectedDirectory = (IDistributionDirectoryItemViewModel)PaneSelection.CurrentItem;
            var dir = DistributionItemsTreeViewModel.InsertNewDirectory(selectedDirectory);

            // Marks the name as a generated default, and NewRenamableItemAdded follows.
            dir.HasDefaultName = true;
            PaneSelection.UpdateSelection(dir);
            RaiseNewRenamableItemAdded();
        }

        public bool CanInsertDirectoryAsChild()
        {
            return IsLocked == false && PaneSelection.IsSingleItemOfType(typeof(IDistributionDirectoryItemViewModel));
        }

        public void InsertShortcut(IDistributionItemViewModel target)
        {
            var item = DistributionItemsTreeViewModel.InsertNewShortcut(target);
            PaneSelection.UpdateSelection(item);
            RaiseNewRenamableItemAdded();
        }

        /// <summary>
        /// Needs a single selected file and a target whose name does not end in .lnk, so a shortcut
        /// cannot point at another shortcut.
        /// </summary>
        public bool CanInsertShortcut(IDistributionItemViewModel target)
        {
            return target != null
                   && IsLocked == false
                   && PaneSelection.IsSingleItemOfType(typeof(IDistributionFileItemViewModel))
                   && !target.Name.HasExtensionMatching(".lnk");
        }

        public void RemoveAllDisconnectedItems()
        {
            // Collects every disconnected item from the tree into a list before deletion starts.
            var itemsToRemove = DistributionItemsTreeViewModel.GetDistributionItemViewModels().Where(item => !item.Connected).ToList();
            RemoveItems(itemsToRemove);
        }

        public bool CanRemoveAllDisconnectedItems()
        {
            return IsLocked == false && DistributionItemsTreeViewModel.GetDistributionItemViewModels().Any(item => !item.Connected);
        }

        public void ShowInAllPanes()
        {
            // Sends the selected view models themselves; OnShowInAllMessage in each registered
            // pane matches them against its own items.
            _messenger.Send(new ShowInAllPanesMessage(PaneSelection.SelectedItems.ToList()));
        }

        public bool CanShowInAllPanes()
        {
            return !PaneSelection.IsEmpty;
        }

        public void ShowInSourcePane()
        {
            // Only selected file items contribute; a file item whose model is not an
            // IDistributionItem adds a null entry.
            _messenger.Send(new ShowInSourcePaneMessage(GetSelectedModelItems()));
        }

        public bool CanShowInSourcePane()
        {
            return !PaneSelection.IsEmpty;
        }

        public void CopySourcePath()
        {
            var selectedFileItemViewMdoel = (IDistributionFileItemViewModel)PaneSelection.CurrentItem;
            // Writes to the system clipboard through WPF, unlike Copy, which uses the view model
            // clipboard service.
            Clipboard.SetText(selectedFileItemViewMdoel.SourceAbsolutePath);
        }

        public bool CanCopySourcePath()
        {
            return PaneSelection.IsSingleItemOfType(typeof(IDistributionFileItemViewModel));
        }

        public void Cut()
        {
            // The copy must come first, because the clones are taken from the items that
            // RemoveSelectedItems then deletes.
            Copy();
            RemoveSelectedItems();
        }

        public bool CanCut()
        {
            return IsLocked == false && CanCopy();
        }

        public void Copy()
        {
            // Each item that FilterDescendants keeps is cloned with Copy(null), meaning no parent,
            // so the clipboard holds free-standing clones.
            var clonedItems = TreeUtilities.FilterDescendants(DistributionItemsTreeViewModel, PaneSelection.SelectedItems.Cast<ITreeNodeViewModel>())
                .Select(item => ((IDistributionItemViewModel)item).Copy(null)).Cast<ISelectableObject>().ToArray();

            _viewModelClipboardService.CopyToClipboard(typeof(IDistributionItemViewModel).Name, clonedItems);
        }

        public bool CanCopy()
        {
            // Every selected item must be a copyable distribution item; any other selected object
            // makes the result false.
            return IsLocked == false
                && !PaneSelection.IsEmpty
                && PaneSelection.SelectedItems.All(item => (item as IDistributionItemViewModel)?.IsCopyable ?? false);
        }

        public void Paste()
        {
            // The cast relies on CanPaste, which requires a single selected directory.
            var targetItem = (IDistributionDirectoryItemViewModel)PaneSelection.CurrentItem;
            var data = _viewModelClipboardService.GetData(typeof(IDistributionItemViewModel).Name);
            if(data != null)
            {
                // Skips clipboard items whose name already exists under the target (an exact,
                // case-sensitive comparison), then keeps the first item of each name. Example:
                // clipboard a.txt, b.txt, b.txt and a target holding a.txt gives one b.txt.
                var clonedItems = data
                    .Cast<IDistributionItemViewModel>()
                    .Where(item => targetItem.Children.All(child => child.Name != item.Name))
                    .GroupBy(item => item.Name)
                    .Select(group => group.First())
                    .Select(item => item.Copy(targetItem))
                    .ToArray();

                foreach (var item in clonedItems)
                {
                    item.AddToNode(targetItem);
                    // Each clone is attached to the target node and then moved into this pane's
                    // distribution model.
                    item.MoveToDistribution(DistributionViewModel.Model);
                }

                PaneSelection.UpdateSelection(clonedItems.Cast<ISelectableObject>().ToArray());
                // Clearing the clipboard means each copy can be pasted only once, and CanPaste
                // turns false afterwards.
                _viewModelClipboardService.Clear();
            }
        }

        public bool CanPaste()
        {
            return IsLocked == false && PaneSelection.IsSingleItemOfType(typeof(IDistributionDirectoryItemViewModel)) &&
                   _viewModelClipboardService.GetData(typeof(IDistributionItemViewModel).Name) != null;
        }

        public void Rename()
        {
        }

        public bool CanRename()
        {
            var item = PaneSelection.CurrentItem as IDistributionItemViewModel;
            // Needs exactly one selected item that reports IsRenamable, and an unlocked pane.
            return IsLocked == false && PaneSelection.IsSingleItem && item?.IsRenamable == true;
        }

        public void SetInputConstraintError(IInputConstraintInfo e)
        {
            // Objects that are not distribution items get no SetError call at all.
            if (!(e.DataContext is IDistributionItemViewModel item))
            {
                return;
            }

            switch (e.PropertyName)
            {
                // Only Name is validated, through the item's ValidateName; every other property
                // has its error cleared with null.
                case nameof(item.Name):
                    e.SetError(item.ValidateName((string)e.Value));
                    break;
                default:
                    e.SetError(null);
                    break;
            }
        }

        public bool CanSetInputConstraintError(IInputConstraintInfo e)
        {
            return true;
        }

        public void StartDrag(IStartDragInfo dragInfo)
        {
            // Dragging is allowed only when something is selected, no root directory is dragged,
            // and the dragged branch roots have unique names. For example, two readme.txt files
            // from different folders block the drag.
            var allow = PaneSelection.IsEmpty == false
                   && dragInfo.DraggedItems.Any(rec => rec is IDistributionRootDirectoryItemViewModel) == false
                   && AnyDuplicateNamedBranchRoots(dragInfo);

            dragInfo.SetAllowDrag(allow);

            if (allow)
            {
                // Matched by DragDropHelper.EndDrag in CompleteDrag.
                DragDropHelper.BeginDrag();
            }
        }
        
        public void DragOver(IDragOverInfo<IDistributionItemViewModel, ITreeNodeViewModel> dragInfo)
        {
            // Stays NotAllowed unless one of the two cases below applies.
            var dragDrop = DragDropType.NotAllowed;

            var draggedItems = dragInfo.DraggedItems;
            var target = dragInfo.Target;
            if (target != null && draggedItems != null && draggedItems.Any())
            {
                var sourceItems = draggedItems.OfType<ISourceItemViewModel>();
                // A single dragged source item onto a disconnected target can only be a
                // reconnection, offered as Link when the utility accepts the pair.
                if (sourceItems.Count() == 1 && !target.Connected)
                {
                    if (DistributionEditorPaneUtilities.IsValidDistributionItemReconnection(sourceItems.First(), target))
                    {
                        dragDrop = DragDropType.Link;
                    }
                }
                else if (target is IDistributionDirectoryItemViewModel && target.Connected && !IsTargetDescendantOfDraggedItem(target, draggedItems))
                {
                    dragDrop = DragDropType.Move;
                }
            }

            dragInfo.SetDragDropType(dragDrop);
        }

        public void Drop(IDropItemsInfo<IDistributionItemViewModel, ITreeNodeViewModel> dropInfo)
        {
            var target = dropInfo.Target;
            var droppedItems = dropInfo.DroppedItems?.ToList();

            if (target != null && droppedItems != null)
            {
                // Items from outside the pane take the insert path only when every one of them is
                // a source item; all other drops are treated as moves within the pane.
                if (dropInfo.DragInitiatedOutsidePane && droppedItems.All(item => item is ISourceItemViewModel))
                {
                    DropFromInputPane(target, droppedItems);
                }
                else
                {
                    DropFromWithinDistributionEditorPane(droppedItems.Cast<IDistributionItemViewModel>(), target);
                }

                // Makes this pane active after any drop that has a target.
                IsActive = true;
            }
        }

        public void CompleteDrag()
        {
            DragDropHelper.EndDrag();
        }

        /// <summary>
        /// Returns true when the filtered dragged items have no repeated names, which is the
        /// condition StartDrag needs.
        /// </summary>
        private bool AnyDuplicateNamedBranchRoots(IStartDragInfo dragInfo)
        {
            return TreeUtilities.FilterDescendants(TreeViewModel, dragInfo.DraggedItems.Cast<IDistributionItemViewModel>())
                                .GroupBy(rec => ((IDistributionItemViewModel)rec).Name)
                                .Any(g => g.Count() > 1) == false;
        }

        private void RaiseNewRenamableItemAdded()
        {
            NewRenamableItemAdded?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// A connected target receives new items built from the source items. A disconnected target
        /// with exactly one dropped item is reconnected to it instead. In both cases BeginDrop and
        /// EndDrop bracket the work, and EndDrop receives every resulting item.
        /// </summary>
        private void DropFromInputPane(IDistributionItemViewModel target, IList<ITreeNodeViewModel> droppedItems)
        {
            DragDropHelper.BeginDrop();

            var droppedDistributionItems = new List<IDistributionItemViewModel>();
            var failedToDropItems = new HashSet<string>();

            if (target.Connected)
            {
                // Non-empty only when the target is a root directory with no children and a
                // suggested path.
                var suggestedPath = SuggestedPathIfDestinationRootIsEmpty(target);
                // Taken before the loop, because the first insertion gives the target children and
                // would make this false for later items.
                var createSuggestedPath = !target.HasChildren;
               
                foreach (var droppedSourceItem in droppedItems.Cast<ISourceItemViewModel>())
                {
                    var proxyParentDirectoryPath = GetProxyParentDirectoryPath(droppedSourceItem); // will be an empty string if droppedSourceItem is not a proxy

                    var insertedItems = DistributionItemsTreeViewModel.InsertDistributionItemForSourceItem(target, droppedSourceItem, proxyParentDirectoryPath, failedToDropItems);

                    // Only reparent whole resulting structure, not each source item.
                    // However, the result of this is a conglomeration of multiple items, so the only reasonable thing to do is use a single reference item AND only insert all results into that.
                    // We define this single reference item to be the target as originally passed by the user.
                    // This should only be done on the first call (createSuggestedPath parameter)... all subsequent insertions are performed normally (directly into target, without directory reconstruction first).
                    // By doing this, we can avoid issues with overwriting duplicates... if only child replaced, all other children will do so without issue.
                    if (createSuggestedPath && !string.IsNullOrEmpty(suggestedPath) && insertedItems.Any())
                    {
                        // After this call, target is the deepest directory of the suggested path,
                        // so every later source item is inserted there directly.
                        ReparentInsertedItemsIntoSuggestedPath(ref target, suggestedPath);
                        createSuggestedPath = false;
                    }
                   
                    droppedDistributionItems.AddRange(insertedItems);
                }
            }
            else if (!target.Connected && droppedItems.Count() == 1)
            {
                // This is the case of re-connecting a disconnected target.
                // We can only connect a target to one source item at a time (currently).
                var newSourceItem = (droppedItems.First() as ISourceItemViewModel)?.Model;
                // Reconnects the existing model to the dropped source item's model instead of
                // creating a new item.
                target.Model.Reconnect(newSourceItem);
                _logger.Info($"Reconnected {target.DestinationPath} to {newSourceItem.AbsolutePath}.");
                droppedDistributionItems.Add(target);
            }

            // target.Name here can be the deepest suggested directory's name when reparenting
            // happened.
            LogAnyDropFailures(target.Name, failedToDropItems);
            DragDropHelper.EndDrop(droppedDistributionItems.Cast<ISelectableObject>().ToArray());
        }

        /// <summary>
        /// Moves everything the first insertion placed under the target into a newly built
        /// suggested path. The target reference is redirected to the deepest new directory.
        /// </summary>
        private void ReparentInsertedItemsIntoSuggestedPath(ref IDistributionItemViewModel target, string suggestedPath)
        {
            // Check to see if the insertion resulted in us NOT needing to reparent... if there is already an item under the target with the correct parent name, we're done.
            var suggestedPathRoot = new PathSegmentCollection(NiLongPath.Combine(suggestedPath, "dummy")).First().Name;
            // The comparison ignores case, so an existing "program files" child counts as a match
            // for "Program Files".
            if(target.Children.Any(c => string.Equals(c.Name, suggestedPathRoot, StringComparison.OrdinalIgnoreCase)))
            {
                return;
            }

            // The snapshot is taken before CreateSuggestedPath adds its new top directory under
            // the target, so that directory is never reparented into itself.
            var itemsToReparent = target.Children.ToList();

            // Note: this call is destructive... the target will now be the node that will receive the drop
            CreateSuggestedPath(suggestedPath, ref target);

            // Re-parent all the previous children contents into the suggested path.
            foreach (var droppedItem in itemsToReparent.OfType<IDistributionItemViewModel>())
            {
                droppedItem.ReParentNode(target as IDistributionDirectoryItemViewModel);
            }
        }
        
        // Returns the name of the parent directory of a dropped source item that is a proxy for its parent directory.
        private string GetProxyParentDirectoryPath(ISourceItemViewModel droppedSourceItem)
        {
            // Items already in the distribution and unrooted paths are excluded and get an empty
            // string.
            if (droppedSourceItem?.Model?.IsProxyForParentDirectory == true &&
                !droppedSourceItem.IsInDistribution &&
                NiLongPath.IsPathRooted(droppedSourceItem.AbsolutePath))
            {
                var actualParent = NiLongPath.GetDirectoryName(droppedSourceItem.AbsolutePath);

                // Path segment (folder) must not be null or empty, and not just the path's root (e.g. C:\)
                if (!string.IsNullOrEmpty(actualParent) && !NiLongPath.GetPathRoot(actualParent).PathEquals(actualParent))
                {
                    return NiLongPath.GetFileName(actualParent);
                }
            }

            return string.Empty;
        }

        private void LogAnyDropFailures(string targetName, ISet<string> failures)
        {
            // Logs once for the whole drop, listing every failed name under the target's name.
            if (failures.Any())
            {
                var logDetails = LogDetails.CreateList(failures);
                _logger.LogMessage(MessageMetadata.CannotDropItemIntoEditor, details: logDetails, arguments: new[] { targetName });
            }
        }

        /// <summary>
        /// Moves items already in the tree under the target after filtering. Rejected items are
        /// logged as failures, and name clashes are logged as duplicates.
        /// </summary>
        private void DropFromWithinDistributionEditorPane(IEnumerable<IDistributionItemViewModel> droppedItems, IDistributionItemViewModel target)
        {
            DragDropHelper.BeginDrop();

            var failedToDropItems = new HashSet<string>();

            // FilterDrop returns the items it accepts and reports collision names through
            // collisions, which may be null.
            var successfullyDroppedItems = IDistributionItemViewModelExtensions.FilterDrop(target, _pluginManager, droppedItems, out var collisions);

            foreach (var item in collisions ?? Enumerable.Empty<string>())
            {
                failedToDropItems.Add(item);
            }

            // Drops names that already exist among the target's children, then keeps the first of
            // each name, both ignoring case. Example: Readme.txt and README.TXT into a folder
            // holding neither moves only Readme.txt.
            var droppedDistributionItems = successfullyDroppedItems
                .Where(item => !target.Children.Any(child => StringExtensions.OrdinalEquals(child.Name, item.Name, true)))
                .GroupBy(item => item.Name, StringComparer.OrdinalIgnoreCase)
                .Select(group => group.First())
                .ToList();

            // Create any of the suggested directory structures first... that way we don't accidentally create a file or directory at a location the next statement needs to build a directory structure at.
            if (droppedDistributionItems.Any())
            {
                // Built only when something will actually move, so an all-duplicate drop leaves an
                // empty root without suggested directories.
                CreateSuggestedPathIfDestinationRootIsEmpty(ref target);
            }

            // Now rebuild the dropped items to be a part of the new parent directory structure, if any were created.
            foreach (var item in droppedDistributionItems.Cast<IDistributionItemViewModel>())
            {
                item.ReParentNode(target as IDistributionDirectoryItemViewModel);
            }

            // Items FilterDrop accepted but the name checks removed are reported as duplicates by
            // destination path.
            LogDuplicatesNotDropped(target.Name, successfullyDroppedItems.Except(droppedDistributionItems).Cast<IDistributionItemViewModel>());
            LogAnyDropFailures(target.Name, failedToDropItems);
            DragDropHelper.EndDrop(droppedDistributionItems.Cast<ISelectableObject>().ToArray());
        }

        // If there is a suggested destination path and the destination root directory is empty, return the suggested path.
        private string SuggestedPathIfDestinationRootIsEmpty(IDistributionItemViewModel target)
        {
            // Only a root directory with no children qualifies; a non-root target gives null and
            // the comparison with false fails.
            if ((target as IDistributionRootDirectoryItemViewModel)?.HasChildren == false)
            {
                var root = ((IDistributionRootDirectoryItemViewModel)target);
                if (!string.IsNullOrEmpty(root.SuggestedPath))
                {
                    return root.SuggestedPath;
                }
            }

            return string.Empty;
        }

        // If there is a suggested destination path and the destination root directory is empty, create the suggested path.
        private void CreateSuggestedPathIfDestinationRootIsEmpty(ref IDistributionItemViewModel target)
        {
            var suggestedPath = SuggestedPathIfDestinationRootIsEmpty(target);
            if (!string.IsNullOrEmpty(suggestedPath))
            {
                CreateSuggestedPath(suggestedPath, ref target);
            }
        }

        /// <summary>
        /// Inserts one directory for each segment name the collection yields, each nested in the
        /// previous one and marked as default-named. target ends on the last one.
        /// </summary>
        private void CreateSuggestedPath(string suggestedPath, ref IDistributionItemViewModel target)
        {
            // Build the suggested directory tree to insert all items at that point.
            foreach (var directoryName in new PathSegmentCollection(NiLongPath.Combine(suggestedPath, "dummy")).Select(s => s.Name))
            {
                var dir = DistributionItemsTreeViewModel.InsertNewDirectory(target, directoryName);
                dir.HasDefaultName = true;
                target = dir;
            }
        }

        private void LogDuplicatesNotDropped(string targetName, IEnumerable<IDistributionItemViewModel> failedToDropItems)
        {
            if (failedToDropItems.Any())
            {
                var logDetails = LogDetails.CreateList(failedToDropItems.Select(x => x.DestinationPath));
                _logger.LogMessage(MessageMetadata.CannotDropDuplicateNamedItemsInEditorTarget, details: logDetails, arguments: new[] { targetName });
            }
        }

        private static bool IsTargetDescendantOfDraggedItem(IDistributionItemViewModel target, IEnumerable<ITreeNodeViewModel> draggedItems)
        {
            // Stops a directory from being moved into itself or into one of its own descendants.
            return draggedItems.OfType<IDistributionItemViewModel>().Any(draggedItem => IsItemInBranch(target, draggedItem));
        }

        private static bool IsItemInBranch(IDistributionItemViewModel item, IDistributionItemViewModel branchRoot)
        {
            // Reference equality, followed by a recursive walk over each child's branch; a null
            // Children collection ends that branch.
            return ReferenceEquals(item, branchRoot) ||
                   branchRoot.Children?.OfType<IDistributionItemViewModel>().Any(branchRootChild => IsItemInBranch(item, branchRootChild)) == true;
        }

        private IEnumerable<ISourceItem> GetSelectedModelItems()
        {
            // Other selected types are skipped; this is the payload for ShowInSourcePane.
            return PaneSelection.SelectedItems.Where(s => s is IDistributionFileItemViewModel)
                        .Select(s => ((s as IDistributionFileItemViewModel)?.Model as IDistributionItem)?.SourceItem);
        }

        private void RemoveItems(IEnumerable<IDistributionItemViewModel> itemsToRemove)
        {
            // Brackets the batch deletion with an update scope when the service exists; without it
            // the deletion runs unbracketed.
            DataUpdateService?.BeginUpdate();
            DistributionViewModel.DeleteDistributionItems(itemsToRemove);
            DataUpdateService?.EndUpdate();
        }

        private void OnShowInAllMessage(ShowInAllPanesMessage message)
        {
            // Holds every distribution item in the tree, matched below in two ways.
            var sourceItemsInDIst = DistributionItemsTreeViewModel.GetDistributionItemViewModels();

            // This needs to check for files only, not all types since it does casting on the payload.
            var itemPayload = message.Payload.Where(selectable => selectable is IDistributionFileItemViewModel);
            // First match: file items whose model is the same object as a file item in the
            // payload, as sent by another distribution pane.
            var matchingItemsWithIsModel = sourceItemsInDIst.Where(distItem => itemPayload.Any(selectable => (distItem as IDistributionFileItemViewModel)?.Model == ((IDistributionFileItemViewModel)selectable).Model));

            // Second match: file items whose SourceItem equals the model of a SourceItemViewModel
            // in the payload, as sent from the source pane.
            var matchesBasedOnSourcePath = sourceItemsInDIst.Where(distItem => message.Payload.Where(selectable => selectable is SourceItemViewModel).Any(sourceItem => Equals((distItem as IDistributionFileItemViewModel)?.Model?.SourceItem, ((SourceItemViewModel)sourceItem).Model)));

            var itemsToSelect = matchingItemsWithIsModel.Concat(matchesBasedOnSourcePath).ToArray();
            // Replaces the selection with both match sets concatenated, so an item matching both
            // appears twice.
            PaneSelection.UpdateSelection(itemsToSelect.Cast<ISelectableObject>().ToArray());
        }

        private void DistributionViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IDistributionViewModel.Name):
                    RaisePropertyChanged(nameof(Caption));
                    break;
                // The sender is cast to IPackageViewModel so its package can retarget the tree's
                // items.
                case nameof(IPackageViewModel.Architecture):
                    var distViewModel = (IPackageViewModel)sender;
                    DistributionItemsTreeViewModel.UpdateTargets(distViewModel.Package);
                    break;
            }
        }
    }
}
