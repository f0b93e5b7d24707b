using System;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Information needed to determine which drag and drop operation applies while dragging over a target.
    /// </summary>
    public interface IDragOverInfo<out TTarget, out TDragged>
        where TTarget : class
        where TDragged : class
    {
        /// <summary>
        ///     Target being dragged over.
        /// </summary>
        TTarget Target { get; }

        /// <summary>
        ///     Items being dragged.
        /// </summary>
        IEnumerable<TDragged> DraggedItems { get; }

        /// <summary>
        ///     Action to set the DragDropType.
        /// </summary>
        Action<DragDropType> SetDragDropType { get; }

        /// <summary>
        ///     Whether the drag was initiated outside the pane.
        /// </summary>
        bool DragInitiatedOutsidePane { get; }
    }
}
