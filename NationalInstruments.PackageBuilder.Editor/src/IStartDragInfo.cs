using System;
using System.Collections.Generic;

namespace NationalInstruments.PackageBuilder.Editor
{
    /// <summary>
    /// Holds information about attempted drag, it allows you to
    /// specify not allowing to drag. Does not factor in the Control
    /// key like the default custom implementation.
    /// </summary>
    public interface IStartDragInfo
    {
        /// <summary>
        /// Gets the object being dragged.
        /// </summary>
        IEnumerable<object> DraggedItems{ get; }

        /// <summary>
        /// Allows you to specify if the drag is allowed.
        /// </summary>
        Action<bool> SetAllowDrag { get; }
    }
}
