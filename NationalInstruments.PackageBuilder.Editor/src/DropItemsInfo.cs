/*
 * Immutable bundle describing a drop: the target, the dropped items and whether the drag began
 * outside the pane. The constructor stores them and getter-only properties expose them.
 */
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class DropItemsInfo<TTarget, TDropped> : IDropItemsInfo<TTarget, TDropped>
        where TTarget : class
        where TDropped : class
    {
        public DropItemsInfo(TTarget target, IEnumerable<TDropped> droppedItems, bool isFromOutside)
        {
            Target = target;
            DroppedItems = droppedItems;
            DragInitiatedOutsidePane = isFromOutside;
        }

        public TTarget Target { get; }
        public IEnumerable<TDropped> DroppedItems { get; }
        public bool DragInitiatedOutsidePane { get; }
    }
}
