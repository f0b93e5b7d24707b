/*
 * Lets a batch of items be added or swapped in with a single Reset notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class ReplaceableObservableCollection<T> : ObservableCollection<T>
    {
        public ReplaceableObservableCollection() { }

        public void AddRange(IEnumerable<T> range)
        {
            foreach (var r in range)
            {
                // Items.Add skips the per-item events; the three notifications below go out once,
                // even for an empty range.
                Items.Add(r);
            }
            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void ReplaceItems(IEnumerable<T> range)
        {
            // Clearing Items directly raises nothing, so a replacement produces only the one Reset
            // from AddRange.
            Items.Clear();
            AddRange(range);
        }
    }
}
