/*
 * Immutable pair passed when a drag starts: the dragged items and the SetAllowDrag callback, which
 * takes a bool.
 */
using System;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class StartDragInfo : IStartDragInfo
    {
        public StartDragInfo(IEnumerable<object> draggedItems, Action<bool> setAllowDrag)
        {
            DraggedItems = draggedItems;
            SetAllowDrag = setAllowDrag;
        }
        public IEnumerable<object> DraggedItems { get; }
        public Action<bool> SetAllowDrag { get; }
    }
}
