/*
 * Two event-data classes for a breadcrumb path box: one reports a change of the current source
 * item from an old value to a new one, and the other carries the new set of source objects with
 * their path strings.
 */
using System;
using System.Collections.Generic;

namespace DevExpress.Xpf.Dialogs.Controls {
    public class BreadCrumbPathBoxSourceItemChangedEventArgs : EventArgs {
        public object OldSourceItem { get; private set; }
        public object NewSourceItem { get; private set; }
        /// <summary>
        /// Both items are typed as object, so any source type can be reported.
        /// </summary>
        public BreadCrumbPathBoxSourceItemChangedEventArgs(object oldSourceItem, object newSourceItem) {
            OldSourceItem = oldSourceItem;
            NewSourceItem = newSourceItem;
        }
    }
    public class BreadCrumbPathBoxSourceChangedEventArgs : EventArgs {
        public IEnumerable<object> NewSource { get; private set; }
        public IEnumerable<string> NewPaths { get; private set; }
        /// <summary>
        /// Both sequences are stored as passed, without being copied or enumerated.
        /// </summary>
        public BreadCrumbPathBoxSourceChangedEventArgs(IEnumerable<object> newChildren, IEnumerable<string> newChildrenPaths) {
            NewSource = newChildren;
            NewPaths = newChildrenPaths;
        }
    }
}
