/*
 * Immutable bundle describing a drag over a target: the target, the dragged items, whether the
 * drag began outside the pane, and the SetDragDropType callback, which takes a DragDropType.
 */
using System;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class DragOverInfo<TTarget, TDragged> : IDragOverInfo<TTarget, TDragged>
        where TTarget : class
        where TDragged : class
    {
        public DragOverInfo(TTarget target, IEnumerable<TDragged> draggedItems, Action<DragDropType> setDragDropType, bool isFromOutside)
        {
            DraggedItems = draggedItems;
            Target = target;
            SetDragDropType = setDragDropType;
            DragInitiatedOutsidePane = isFromOutside;
        }
        public TTarget Target { get; }
        public IEnumerable<TDragged> DraggedItems { get; }
        public Action<DragDropType> SetDragDropType { get; }
        public bool DragInitiatedOutsidePane { get; }
    }
}
