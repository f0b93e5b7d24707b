/*
 * Event data that pairs the breadcrumb history from before and after a change, each as a read-only
 * collection of history items.
 */
using System;
using System.Collections.ObjectModel;

namespace DevExpress.Xpf.Dialogs.Controls {
    public class BreadCrumbHistoryChangedEventArgs : EventArgs {
        public ReadOnlyCollection<BreadCrumbHistoryItem> OldHistory { get; private set; }
        public ReadOnlyCollection<BreadCrumbHistoryItem> NewHistory { get; private set; }
        /// <summary>
        /// Both references are stored as passed, and the private setters keep them fixed after
        /// construction.
        /// </summary>
        public BreadCrumbHistoryChangedEventArgs(ReadOnlyCollection<BreadCrumbHistoryItem> oldHistory, ReadOnlyCollection<BreadCrumbHistoryItem> newHistory) {
            OldHistory = oldHistory;
            NewHistory = newHistory;
    }
}
}
