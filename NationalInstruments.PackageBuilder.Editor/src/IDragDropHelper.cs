using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using NationalInstruments.PackageBuilder.Editor.ViewModels;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Helper class to determine whether a drop from one context is allowed in another.
    /// </summary>
    public interface IDragDropHelper
    {
        /// <summary>
        ///     Service used to handle asynchronous update required for drag and drop.
        /// </summary>
        IDataUpdateService DataUpdateService { get; set; }

        /// <summary>
        /// Pane selection used alongside DataUpdateService while dragging and dropping; EndDrop
        /// receives the objects to select once the drop completes.
        /// </summary>
        IPaneSelection PaneSelection { get; set; }

        /// <summary>
        ///     Begin a drag operation.
        /// </summary>
        void BeginDrag();

        /// <summary>
        ///     End a drag operation.
        /// </summary>
        void EndDrag();

        /// <summary>
        ///     Begin a drop operation.
        /// </summary>
        void BeginDrop();

        /// <summary>
        ///     End a drop operation.
        /// </summary>
        /// <param name="itemsToSelect">List of objects to select after the drop is complete.</param>
        void EndDrop(
            IEnumerable<ISelectableObject> itemsToSelect);
    }
}
