/*
 * View model for the "Dependencies View" pane, which shows the solution's input items as roots of
 * a source tree. Each action is paired with a Can* method. Those methods check IsLocked and the
 * current PaneSelection, such as whether every selected item is a root (input) item or whether it
 * is virtual. Promotion, discovery and reassignment are wrapped in a LockingCommand for the source
 * pane and run through CommandLockingService. When the provider's Solution changes, the tree is
 * rebound to the new solution's input items.
 */
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using static NationalInstruments.PackageBuilder.Editor.Views.Pane;
using DevExpress.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

#nullable enable

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public class SourceLogicalViewModel : SourceSubViewModelBase, ISourceLogicalViewModel
    {
        private readonly IMessageBoxService _messageBoxService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IFolderBrowserDialogServiceObneno _folderBrowserDialogService;
        private readonly IBuilder _builder;

        public SourceLogicalViewModel(
            IPaneCommandDispatcher paneCommandDispatcher,
            ISourcePaneViewModel sourcePaneViewModel,
            IFileSystemAccessor fileSystemAccessor,
            IMessageBoxService messageBoxService,
            IMessenger messenger,
            ICommandLockingService commandLockingService,
            IDispatcherService dispatcherService,
            IDragDropHelper dragDropHelper,
            IFolderBrowserDialogServiceObneno folderBrowserDialogService,
            ISourceLogicalTreeViewModel treeViewModel,
            ISolutionProvider solutionProvider,
            IBuilder builder,
            ISelectionManager selectionManager,
            IPaneSelection paneSelection,
            ILogger logger,
            IOpenFileDialogServiceWrapper openFileService) : base("Dependencies View", SourcePaneLogicalView, paneCommandDispatcher, sourcePaneViewModel, treeViewModel, fileSystemAccessor, messenger, commandLockingService, dragDropHelper, solutionProvider, selectionManager, paneSelection, logger)
        {
            // The view model registers itself with the shared source pane view model, so that view
            // model can reach it.
            sourcePaneViewModel.LogicalViewModel = this;
            _messageBoxService = messageBoxService;
            _dispatcherService = dispatcherService;
            _folderBrowserDialogService = folderBrowserDialogService;
            _builder = builder;

            OpenFileDialogService = openFileService;
            // The same file dialog, with this title, is later used when reassigning a missing
            // non-directory item.
            OpenFileDialogService.Title = "Add File";
        }

        public ISourceLogicalTreeViewModel? SourceLogicalTreeViewModel => TreeViewModel as ISourceLogicalTreeViewModel;
        protected IOpenFileDialogServiceWrapper OpenFileDialogService { get; }

        public override void RemoveSelectedItems()
        {
            // The selection is copied into an array before deleting, because each deletion changes
            // the tree that the selection refers to.
            ISourceItemViewModel[] selectedSourceItemViewModels = PaneSelection.SelectedItems.Cast<ISourceItemViewModel>().ToArray();

            // The user is asked only when some selected item has dependents in a distribution. Any
            // answer other than Yes cancels the whole removal.
            if (!ConfirmRemovingItemsInDistributions(selectedSourceItemViewModels))
                return;

            foreach (ISourceItemViewModel sourceItemViewModel in selectedSourceItemViewModels)
                SolutionProvider.Solution.DeleteInputItem(sourceItemViewModel.Model);

            PaneSelection.ClearSelection();
        }

        public override bool CanRemoveSelectedItems()
        {
            // Removal is offered only when the selection is non-empty and every selected item is a
            // root, that is, an input item.
            return !IsLocked && CheckAllSelectedItemsAreRootItems();
        }

        public async Task MakeInputItemAsync() => await QueueMakeInputItemAsync();

        public bool CanMakeInputItemAsync()
        {
            // Promotion needs at least one selected non-virtual item, and no selected item may
            // already be a root. Virtual items in a mixed selection are filtered out later and
            // logged.
            return !IsLocked && CheckSelectedItemsAreNotVirtual() && CheckSelectedItemsAreNotRootItems();
        }

        public async Task DiscoverAllItemsAsync() => await QueueDiscoverAllItemsAsync();

        public bool CanDiscoverAllItemsAsync()
        {
            // Discovery of all items needs at least one root in the tree.
            return !IsLocked && TreeViewModel.Count > 0;
        }

        public async Task DiscoverSelectedItemsAsync()
        {
            var command = new LockingCommand(async token =>
                {
                    // The selection is read when the locked command actually runs, not when it is
                    // queued.
                    await DiscoverItemsAsync(PaneSelection.SelectedItems.Cast<ISourceItemViewModel>(), token);
                }, SourcePane);

            await CommandLockingService.ExecuteCommandAsync(command);
        }

        public bool CanDiscoverSelectedItemsAsync()
        {
            return !IsLocked && CheckAllSelectedItemsAreRootItems();
        }

        public async Task ReassignMissingInputItemAsync()
        {
            string? path = null;
            // A directory item gets a folder picker, and any other item gets the file dialog.
            if (PaneSelection.CurrentItem is ISourceDirectoryItemViewModel)
            {
                if(_folderBrowserDialogService.ShowDialog())
                    path = _folderBrowserDialogService.ResultPath;
            }
            else
            {
                if (OpenFileDialogService.ShowDialog())
                    path = OpenFileDialogService.File.GetFullName();
            }

            // If the dialog is cancelled, path stays null and no command is queued.
            if (string.IsNullOrEmpty(path))
                return;

            // The old item is captured now, so selection changes before the command runs cannot
            // change the target.
            ISourceItem oldSourceItem = ((ISourceItemViewModel) PaneSelection.CurrentItem).Model;

            var command = new LockingCommand(async token =>
                {
                    try
                    {
                        await SolutionProvider.Solution.ReassignInputItemAsync(oldSourceItem, path, token);
                    }
                    catch (DiscoveryException e)
                    {
                        // Only DiscoveryException is reported to the user. The message box is
                        // shown through the dispatcher so that it appears on the UI thread.
                        string dialogMessage = StringExtensions.FormatUserText(
                            "An error occurred processing a file during discovery.",
                            path);

                        _dispatcherService.Invoke(() =>
                            _messageBoxService.Show(
                                dialogMessage + "\n\n" + e.Message,
                                "File Processing Error",
                                MessageBoxButton.OK
                            )
                        );
                    }
                },
                SourcePane);

            await CommandLockingService.ExecuteCommandAsync(command);
        }

        public bool CanReassignMissingInputItemAsync()
        {
            // This requires exactly one selected root item whose model IsMissing. The "== true"
            // check also yields false when the current item is not a source item view model.
            return !IsLocked && PaneSelection.IsSingleItem && CheckAllSelectedItemsAreRootItems() &&
                   (PaneSelection.CurrentItem as ISourceItemViewModel)?.Model.IsMissing == true;
        }

        public void CopySourcePath()
        {
            // The cast throws if the current item is not an ISourceItemViewModel.
            Clipboard.SetText(((ISourceItemViewModel)PaneSelection.CurrentItem).AbsolutePath);
        }

        public bool CanCopySourcePath() => PaneSelection.IsSingleItem;

        public async Task QueueDiscoverAllItemsAsync()
        {
            var command = new LockingCommand(async token =>
                {
                    // The tree itself is passed as the sequence, so every root view model, and
                    // therefore every input item, goes to discovery.
                    await DiscoverItemsAsync(SourceLogicalTreeViewModel, token);
                }, SourcePane);

            await CommandLockingService.ExecuteCommandAsync(command);
        }

        public async Task QueueMakeInputItemAsync()
        {
            var command = new LockingCommand(async token =>
                {
                    // BeginUpdate and EndUpdate bracket the batch. The finally block makes sure
                    // EndUpdate runs even if adding throws or is cancelled.
                    DataUpdateService?.BeginUpdate();
                    try
                    {
                        IEnumerable<ISourceItemViewModel> selectedSourceItemViewModels = PaneSelection.SelectedItems.Cast<ISourceItemViewModel>().ToArray();

                        //  Filter out virtual source items.  We cannot promote them to input items since there is no backing file on disk
                        string[] filePaths = selectedSourceItemViewModels.Where(node => !node.IsVirtual).Select(node => node.AbsolutePath).ToArray();
                        // For example, with three selected items of which one is virtual, two
                        // paths are added here and the virtual item's name is logged below.
                        await AddInputItemsAsync(filePaths, token);

                        IEnumerable<ISourceItemViewModel> virtualSourceItemViewModels = selectedSourceItemViewModels.Where(node => node.IsVirtual);
                        if (virtualSourceItemViewModels.Any())
                        {
                            // Virtual items are not added. Their names are logged as a list under
                            // CannotPromoteVirtualSourceItems.
                            LogDetails logDetails = LogDetails.CreateList(virtualSourceItemViewModels.Select(node => node.Name), false);
                            Logger.LogMessage(MessageMetadata.CannotPromoteVirtualSourceItems, Operation.BuildTree, logDetails: logDetails);
                        }
                    }
                    finally
                    {
                        DataUpdateService?.EndUpdate();
                    }
                },
                SourcePane);

            await CommandLockingService.ExecuteCommandAsync(command);
        }

        private bool CheckAllSelectedItemsAreRootItems()
        {
            // An empty selection counts as not all roots.
            if (PaneSelection.IsEmpty)
                return false;
            var selectedItems = PaneSelection.SelectedItems.Cast<ISourceItemViewModel>().ToList();
            // True only when every selected item is also a root. For example, two selected items
            // with one root give an intersection of 1, which is not 2, so the result is false.
            return TreeViewModel.Intersect(selectedItems).Count() == selectedItems.Count();
        }

        private bool CheckSelectedItemsAreNotVirtual()
        {
            if (PaneSelection.IsEmpty)
                return false;

            // True when at least one selected item is non-virtual, not when all of them are.
            return PaneSelection.SelectedItems.Cast<ISourceItemViewModel>().Any(node => !node.IsVirtual);
        }

        private bool CheckSelectedItemsAreNotRootItems()
        {
            if (PaneSelection.IsEmpty)
                return false;

            var selectedItems = PaneSelection.SelectedItems.Cast<ISourceItemViewModel>();
            // True only when no selected item appears among the roots.
            return !TreeViewModel.Intersect(selectedItems).Any();
        }

        private async Task DiscoverItemsAsync(IEnumerable<ISourceItemViewModel> items, CancellationToken token)
        {
            // Grouping on a bool gives at most two groups. Each SingleOrDefault picks one group,
            // or an empty sequence when no items have that key.
            var groupedByDiscoverable = items.Select(item => item.Model).GroupBy(item => item.IsDiscoverable);
            IEnumerable<ISourceItem> discoverableItems = groupedByDiscoverable.SingleOrDefault(discoverable => discoverable.Key)?.ToArray() ?? Enumerable.Empty<ISourceItem>();
            IEnumerable<ISourceItem> undiscoverableItems = groupedByDiscoverable.SingleOrDefault(discoverable => !discoverable.Key)?.ToArray() ?? Enumerable.Empty<ISourceItem>();

            // Discoverable items are passed to the builder with the solution's full source item
            // set. Undiscoverable items only have their connections refreshed afterwards.
            await _builder.DiscoverInputItemsAsync(discoverableItems, SolutionProvider.Solution.SourceItemsSet, token);

            foreach (ISourceItem undiscoverableItem in undiscoverableItems)
                SolutionProvider.Solution.UpdateConnections(undiscoverableItem);
        }

        private bool ConfirmRemovingItemsInDistributions(IEnumerable<ISourceItemViewModel> itemsToDelete)
        {
            // An array is reused as is, and any other sequence is copied once, so the checks below
            // do not enumerate it again.
            ISourceItemViewModel[] sourceItemViewModelsToDelete = itemsToDelete as ISourceItemViewModel[] ?? itemsToDelete.ToArray();
            if (sourceItemViewModelsToDelete.Any(s => s.IsAnyDependentItemInDistribution))
            {
                (string text, string caption) = sourceItemViewModelsToDelete.Count() == 1
                    ? ("Selected Input Item is included in one or more packages." + Environment.NewLine + "Are you sure you want to remove?", "Remove Source Item")
                    : ("Selected Input Items are included in one or more packages." + Environment.NewLine + "Are you sure you want to remove?", "Remove Source Items");

                MessageResult result = _messageBoxService.ShowMessage(text, caption, MessageButton.YesNo, MessageIcon.Warning);
                if (result != MessageResult.Yes)
                {
                    return false;
                }
            }
            return true;
        }

        protected override void SolutionProviderOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the Solution property rebinds the tree. SetSource clears the old
            // roots and builds new ones from the new solution's input items.
            if (e.PropertyName == nameof(ISolutionProvider.Solution))
            {
                TreeViewModel.SetSource(SolutionProvider.Solution.InputSourceItems);
            }
        }
    }
}
