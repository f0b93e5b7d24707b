/*
 * Base for panes that show a mirrored tree of items. At construction it wires together the tree,
 * the selection manager, the drag-drop helper and the pane selection, and points every existing
 * tree node at this pane. Item removal is left to derived classes. Whenever the pane becomes
 * active it reports its selection to the selection manager. Search only raises OpenSearchPanel for
 * whatever view listens to it.
 */
using System;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using NationalInstruments.PackageBuilder.Editor.Views;

namespace NationalInstruments.PackageBuilder.Editor.ViewModels
{
    [POCOViewModel]
    public abstract class PaneWithItemsViewModelBase<TViewModel, TModel> : 
        PaneWithCommandLocking,
        IPaneWithItemsViewModelBase<TViewModel, TModel>
        where TViewModel : class, ITreeNodeViewModel
    {
        private readonly ISelectionManager _selectionManager;

        protected IDragDropHelper DragDropHelper { get; }

        public IPaneSelection PaneSelection { get; }

        protected PaneWithItemsViewModelBase(
            string caption,
            Pane paneType,
            IPaneCommandDispatcher paneCommandDispatcher,
            IMirrorTreeViewModel<TViewModel, TModel> treeViewModel,
            ISelectionManager selectionManager,
            IPaneSelection paneSelection,
            IMessenger messenger,
            ICommandLockingService commandLockingService,
            IDragDropHelper dragDropHelper)
            : this(caption, caption, paneType, paneCommandDispatcher, treeViewModel, selectionManager, paneSelection, messenger, commandLockingService, dragDropHelper)
        {
        }

        protected PaneWithItemsViewModelBase(
            string caption,
            string dockedCaption,
            Pane paneType,
            IPaneCommandDispatcher paneCommandDispatcher,
            IMirrorTreeViewModel<TViewModel, TModel> treeViewModel,
            ISelectionManager selectionManager,
            IPaneSelection paneSelection,
            IMessenger messenger,
            ICommandLockingService commandCommandLockingService,
            IDragDropHelper dragDropHelper)
            : base(caption, dockedCaption, paneType, paneCommandDispatcher, messenger, commandCommandLockingService)
        {
            TreeViewModel = treeViewModel;
            _selectionManager = selectionManager;
            DragDropHelper = dragDropHelper;
            PaneSelection = paneSelection;

            // GetService is evaluated at this moment, so the helper receives whichever service is
            // reachable during construction. dragDropHelper must not be null.
            DragDropHelper.DataUpdateService = DataUpdateService;
            DragDropHelper.PaneSelection = PaneSelection;
            // Covers the tree and the nodes present now; nodes added later are not reached by this
            // call.
            TreeViewModel.SetParentViewModelRecursive(this);
        }

        /// <summary>
        /// Resolved on each access rather than cached.
        /// </summary>
        public IDataUpdateService DataUpdateService => this.GetService<IDataUpdateService>();

        public IMirrorTreeViewModel<TViewModel, TModel> TreeViewModel { get; }

        public abstract void RemoveSelectedItems();

        public abstract bool CanRemoveSelectedItems();

        public event EventHandler OpenSearchPanel;

        public void Search()
        {
            OpenSearchPanel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by the DevExpress POCO proxy when IsActive changes, by naming convention. Only
        /// activation switches the selection manager; deactivation does nothing.
        /// </summary>
        protected virtual void OnIsActiveChanged(bool oldValue)
        {
            if (IsActive)
            {
                _selectionManager.ChangePane(PaneSelection);
            }
        }
    }
}
