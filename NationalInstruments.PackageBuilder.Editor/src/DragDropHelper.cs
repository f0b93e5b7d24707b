/*
 * Wraps drags and drops in data-update batches and defers selection changes. A drag opens one
 * batch that EndDrag closes, and a drop with no drag in progress opens and closes its own. Items a
 * drop wants selected are applied at EndDrag when a drag is active, or otherwise queued on the
 * dispatcher.
 */
using System.Collections.Generic;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class DragDropHelper : IDragDropHelper
    {
        private readonly IDispatcherService _dispatcherService;

        /// <summary>
        /// Set only when a drop ends during an active drag; EndDrag applies the selection and
        /// clears it.
        /// </summary>
        private IEnumerable<ISelectableObject> _itemsToSelectAfterDragComplete;

        public DragDropHelper(IDispatcherService dispatcherService)
        {
            _dispatcherService = dispatcherService;
        }

        protected bool IsDragging { get; set; }

        public IPaneSelection PaneSelection { get; set; }
        public IDataUpdateService DataUpdateService { get; set; }

        public void BeginDrag()
        {
            IsDragging = true;
            DataUpdateService?.BeginUpdate();
        }

        public void EndDrag()
        {
            IsDragging = false;
            DataUpdateService?.EndUpdate();

            if (_itemsToSelectAfterDragComplete != null)
            {
                PaneSelection.UpdateSelection(_itemsToSelectAfterDragComplete);
                _itemsToSelectAfterDragComplete = null;
            }
        }

        public void BeginDrop()
        {
            // Skips BeginUpdate when a drag already opened a batch, so BeginUpdate and EndUpdate
            // calls stay paired.
            if (!IsDragging)
            {
                DataUpdateService?.BeginUpdate();
            }
        }

        public void EndDrop(IEnumerable<ISelectableObject> itemsToSelect)
        {
            if (!IsDragging)
            {
                DataUpdateService?.EndUpdate();
                if (itemsToSelect != null)
                {
                    _dispatcherService.BeginInvoke(() => PaneSelection.UpdateSelection(itemsToSelect));
                }
            }
            else
            {
                _itemsToSelectAfterDragComplete = itemsToSelect;
            }
        }
    }
}
