using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    ///     Information about where dragged items need to be dropped.
    /// </summary>
    public interface IDropItemsInfo<out TTarget, out TDropped>
        where TTarget : class
        where TDropped : class
    {
        /// <summary>
        ///     Target where the items are dropped.
        /// </summary>
        TTarget Target { get; }

        /// <summary>
        ///     Items that are dropped on the target.
        /// </summary>
        IEnumerable<TDropped> DroppedItems { get; }

        /// <summary>
        ///     Whether the drag was initiated outside the pane.
        /// </summary>
        bool DragInitiatedOutsidePane { get; }
    }
}
