/*
 * Runs the source pane, which hosts a logical sub-view and a physical sub-view and routes toolbar
 * and menu commands to whichever of them is active, with the logical view checked first. Adding
 * files or folders with discovery opens a dialog and then queues a LockingCommand through the
 * command locking service. While that command runs, IsLocked makes the Can methods refuse other
 * commands. The solution is changed inside BeginUpdate/EndUpdate on both sub-views'
 * DataUpdateService, and the new items are then selected in the logical view through the
 * dispatcher service. The cached Solution follows the solution provider's PropertyChanged
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    /// <summary>
    /// The DevExpress POCO view model attribute turns the public methods into bindable commands and
    /// pairs each one with its Can method as the can-execute check. Most of those checks return
    /// false while IsLocked is set.
    /// </summary>
    [POCOViewModel()]
    public class SourcePaneViewModel : PaneWithCommandLocking, ISourcePaneViewModel
    {
        /// <summary>
        /// Supplies the current solution; its PropertyChanged event keeps the Solution property up
        /// to date.
        /// </summary>
        private readonly ISolutionProvider _solutionProvider;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IFolderBrowserDialogServiceObneno _folderBrowserDialogService;
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// The sub-views fill in LogicalViewModel and PhysicalViewModel after construction, as
        /// SourcePhysicalViewModel does in its own constructor. Until then, only the Can methods
        /// that test for null are safe to call.
        /// </summary>
        public SourcePaneViewModel(IPaneCommandDispatcher paneCommandDispatcher, ISolutionProvider solutionProvider, ICommandLockingService commandLockingService, IDispatcherService dispatcherService, IMessageBoxService messageBoxService, IMessenger messenger, IFolderBrowserDialogServiceObneno folderBrowserDialogService, IOpenFileDialogServiceWrapper openFileService)
            : base("Inputs", Pane.SourcePane, paneCommandDispatcher, messenger, commandLockingService)
        {
            _solutionProvider = solutionProvider;
            _dispatcherService = dispatcherService;
            _messageBoxService = messageBoxService;
            _folderBrowserDialogService = folderBrowserDialogService;
            OpenFileService = openFileService;
            // The file dialog allows several files to be selected. With DereferenceLinks off,
            // choosing a shortcut returns the shortcut file itself rather than its target.
            OpenFileService.Title = "Add File";
            OpenFileService.Multiselect = true;
            OpenFileService.DereferenceLinks = false;

            // The handler is attached before the first read, so a solution swap can't slip between
            // reading the value and subscribing.
            _solutionProvider.PropertyChanged += SolutionProviderOnPropertyChanged;
            Solution = _solutionProvider.Solution;
        }

        public ISolution Solution { get; private set;  }

        public ISourceLogicalViewModel LogicalViewModel { get; set; }

        public ISourcePhysicalViewModel PhysicalViewModel { get; set; }

        protected IOpenFileDialogServiceWrapper OpenFileService { get; }

        protected IFolderBrowserDialogService OpenFolderService => this.GetService<IFolderBrowserDialogService>();

        public override string BusyCaption => "Discovering dependencies...";

        /// <summary>
        /// Returns the selection of the active sub-view, preferring the logical one, or null when
        /// neither sub-view is active.
        /// </summary>
        public IPaneSelection PaneSelection
        {
            get
            {
                if (LogicalViewModel.IsActive)
                {
                    return LogicalViewModel.PaneSelection;
                }
                if (PhysicalViewModel.IsActive)
                {
                    return PhysicalViewModel.PaneSelection;
                }
                return null;
            }
        }

        #region File/Folder Discovery hooks

        #region AddFile

        public async Task AddInputFileAsync()
        {
            await QueueAddInputFileAsync();
        }

        public bool CanAddInputFileAsync()
        {
            return !IsLocked;
        }

        #endregion AddFile

        #region InputFolder

        /// <summary>
        /// Adds the chosen folder as-is, without running discovery, and without going through the
        /// locking command. A cancelled dialog or an empty path does nothing.
        /// </summary>
        public void AddUnDiscoverableInputDirectory()
        {
            _folderBrowserDialogService.Title = "Add Folder without Discovery";
            if (_folderBrowserDialogService.ShowDialog())
            {
                var path = _folderBrowserDialogService.ResultPath;
                if (!string.IsNullOrEmpty(path))
                {
                    AddUndiscoverableItems(new[] { path });
                }
            }
        }

        public bool CanAddUnDiscoverableInputDirectory()
        {
            return !IsLocked;
        }

        public async Task AddDiscoverableInputDirectoryAsync()
        {
            await QueueAddDiscoverableInputDirectoryAsync();
        }

        public bool CanAddDiscoverableInputDirectoryAsync()
        {
            return !IsLocked;
        }
        #endregion InputFolder

        /// <summary>
        /// Removal always goes to the logical view; CanRemoveSelectedItems only allows it while
        /// that view is active.
        /// </summary>
        public void RemoveSelectedItems()
        {
            LogicalViewModel.RemoveSelectedItems();
        }

        public bool CanRemoveSelectedItems()
        {
            if (LogicalViewModel == null)
            {
                return false;
            }
            return !IsLocked && LogicalViewModel.IsActive && LogicalViewModel.CanRemoveSelectedItems();
        }

        /// <summary>
        /// Runs the search in the active sub-view only. When neither sub-view is active, nothing
        /// happens.
        /// </summary>
        public void Search()
        {
            if (LogicalViewModel.IsActive)
            {
                LogicalViewModel.Search();
                return;
            }

            if (PhysicalViewModel.IsActive)
            {
                PhysicalViewModel.Search();
                return;
            }
        }

        public event EventHandler OpenSearchPanel;

        #endregion File/Folder Discovery hooks

        #region Logical hooks

        /// <summary>
        /// Delegates to the logical view's own queued operation. The guard below returns false
        /// while either the logical view is missing or the pane is locked.
        /// </summary>
        public async Task DiscoverAllItemsAsync()
        {
            await LogicalViewModel.QueueDiscoverAllItemsAsync();
        }

        public bool CanDiscoverAllItemsAsync()
        {
            if (LogicalViewModel == null)
            {
                return false;
            }
            return !IsLocked && LogicalViewModel.CanDiscoverAllItemsAsync();
        }

        public async Task MakeInputItemAsync()
        {
            await LogicalViewModel.QueueMakeInputItemAsync();
        }

        public bool CanMakeInputItemAsync()
        {
            if (LogicalViewModel == null)
            {
                return false;
            }
            return !IsLocked && LogicalViewModel.CanMakeInputItemAsync();
        }

        #endregion Logical hooks

        #region Physical hooks

        #region Both Logical and Physical views hooks

        public void ShowInAllPanes()
        {
            if (LogicalViewModel.IsActive)
            {
                LogicalViewModel.ShowInAllPanes();
                return;
            }

            if (PhysicalViewModel.IsActive)
            {
                PhysicalViewModel.ShowInAllPanes();
                return;
            }
        }

        /// <summary>
        /// Both sub-views must be assigned. Unlike the other Can methods, this one does not look at
        /// the lock state.
        /// </summary>
        public bool CanShowInAllPanes()
        {
            if(LogicalViewModel == null || PhysicalViewModel == null)
            {
                return false;
            }
            return LogicalViewModel.IsActive && LogicalViewModel.CanShowInAllPanes() ||
                   PhysicalViewModel.IsActive && PhysicalViewModel.CanShowInAllPanes();
        }
        #endregion Both Logical and Physical views hooks

        #endregion Physical hooks

        #region Public helper methods

        /// <summary>
        /// Each selected file is turned into its full path, and all of them go to discovery in one
        /// locked command. A cancelled dialog does nothing.
        /// </summary>
        public async Task QueueAddInputFileAsync()
        {
            if (OpenFileService.ShowDialog(string.Empty))
            {
                var paths = OpenFileService.Files.Select(fileInfo => fileInfo.GetFullName());
                await QueueDiscoveringDependenciesAsync(paths);
            }
        }

        /// <summary>
        /// The path is compared with the C drive root ignoring case, so "c:\" is refused too. "D:\"
        /// or a subfolder such as "C:\Data" passes on to discovery.
        /// </summary>
        public async Task QueueAddDiscoverableInputDirectoryAsync()
        {
            _folderBrowserDialogService.Title = "Add Folder";
            if (_folderBrowserDialogService.ShowDialog())
            {
                var path = _folderBrowserDialogService.ResultPath;

                if (path.Equals(@"C:\", StringComparison.OrdinalIgnoreCase))
                    MessageBox.Show("The {0} root is not allowed as an input folder.  Please choose a subfolder.".FormatUserText(@"C:\"), @"Invalid Folder Location", MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK);
                else if (!string.IsNullOrEmpty(path))
                {
                    await QueueDiscoveringDependenciesAsync(new[] { path });
                }
            }
        }

        /// <summary>
        /// Both sub-views' update scopes are open while the solution discovers the paths, and they
        /// are closed in finally. A DiscoveryException is shown in a message box invoked through
        /// the dispatcher service, and then an empty sequence is returned. Any other exception
        /// propagates after the scopes close. On success the caller gets the solution's new items
        /// and never null.
        /// </summary>
        public async Task<IEnumerable<ISourceItem>> AddDiscoverableFilesAndFoldersAsync(IEnumerable<string> paths, CancellationToken token)
        {
            LogicalViewModel.DataUpdateService.BeginUpdate();
            PhysicalViewModel.DataUpdateService.BeginUpdate();

            IEnumerable<ISourceItem> newItems = null;
            try
            {
                newItems = await Solution.AddDiscoverableItemsAsync(paths, token);
            }
            catch (DiscoveryException e)
            {
                string dialogMessage = "An error occurred processing a file during discovery.";
                _dispatcherService.Invoke(() => _messageBoxService.Show(dialogMessage + "\n\n" + e.Message, "File Processing Error", MessageBoxButton.OK));
            }
            finally
            {
                LogicalViewModel.DataUpdateService.EndUpdate();
                PhysicalViewModel.DataUpdateService.EndUpdate();
            }
            return newItems ?? Enumerable.Empty<ISourceItem>();
        }
        #endregion

        #region Private helper methods

        /// <summary>
        /// Runs synchronously. The selection update is posted with BeginInvoke, so it runs after
        /// the current dispatcher work rather than inside the update scope.
        /// </summary>
        private void AddUndiscoverableItems(IEnumerable<string> folderPaths)
        {
            LogicalViewModel.DataUpdateService.BeginUpdate();
            PhysicalViewModel.DataUpdateService.BeginUpdate();

            // As on the discoverable path, both update scopes close in finally even if the
            // solution throws.
            IEnumerable<ISourceItem> newItems;
            try
            {
                newItems = Solution.AddUndiscoverableDirectories(folderPaths);
            }
            finally
            {
                LogicalViewModel.DataUpdateService.EndUpdate();
                PhysicalViewModel.DataUpdateService.EndUpdate();
            }

            _dispatcherService.BeginInvoke(() => UpdateSelection(newItems));
        }

        /// <summary>
        /// Mirrors a selection change from one sub-view into the other by mapping selected item
        /// view models to their models. Entries that are not ISourceItemViewModel, or that have no
        /// model, are dropped. Duplicates are removed only when copying from the logical view.
        /// </summary>
        public void ActiveSubViewSelectionChanged(ISourceSubViewModel subView)
        {
            if (subView is ISourceLogicalViewModel)
            {
                var nodes = LogicalViewModel.PaneSelection.SelectedItems.Select(item => (item as ISourceItemViewModel)?.Model).Where(item => item != null).Distinct();
                PhysicalViewModel?.UpdateSelectionWithModelItems(nodes);
            }
            else if (subView is ISourcePhysicalViewModel)
            {
                var nodes = PhysicalViewModel.PaneSelection.SelectedItems.Select(item => (item as ISourceItemViewModel)?.Model).Where(item => item != null);
                LogicalViewModel?.UpdateSelectionWithModelItems(nodes);
            }
        }

        /// <summary>
        /// The command receives the cancellation token from the locking service and passes it to
        /// discovery. PaneToShow brings the source pane forward. Awaiting ExecuteCommandAsync keeps
        /// the pane locked until discovery and the posting of the selection update are done.
        /// </summary>
        private async Task QueueDiscoveringDependenciesAsync(IEnumerable<string> paths)
        {
            var command = new LockingCommand(async token =>
            {
                var newItems = await AddDiscoverableFilesAndFoldersAsync(paths, token);

                _dispatcherService.BeginInvoke(() => UpdateSelection(newItems));
            }, Pane.SourcePane) { PaneToShow = Pane.SourcePane };

            await CommandLockingService.ExecuteCommandAsync(command);
        }

        /// <summary>
        /// New items are selected in the logical view only. The physical view follows through
        /// ActiveSubViewSelectionChanged if that gets raised.
        /// </summary>
        private void UpdateSelection(IEnumerable<ISourceItem> newItems)
        {
            LogicalViewModel.UpdateSelectionWithModelItems(newItems);
        }

        /// <summary>
        /// Only a change to the Solution property replaces the cached solution; other property
        /// names are ignored.
        /// </summary>
        private void SolutionProviderOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(_solutionProvider.Solution))
            {
                Solution = _solutionProvider.Solution;
            }
        }

        /// <summary>
        /// Raises OpenSearchPanel with no arguments. Nothing happens when no handler is attached.
        /// </summary>
        protected virtual void OnOpenSearchPanel()
        {
            OpenSearchPanel?.Invoke(this, EventArgs.Empty);
        }
        #endregion Private helper methods

    }
}
