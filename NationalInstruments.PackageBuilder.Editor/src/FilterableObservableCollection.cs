/*
 * Shows only the items that pass a predicate and parks the rest in a hidden list. Inserts that
 * fail the filter go straight to the hidden list, changing Filter moves items between the two
 * lists, and AllItems yields both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Editor
{
    internal class FilterableObservableCollection<T> : ObservableCollection<T>
    {
        private readonly ICollection<T> _filteredItems = new Collection<T>();
        /// <summary>
        /// Accepts everything until a filter is set.
        /// </summary>
        private Func<T, bool> _filter = t => true;
        private bool _filtering;

        public FilterableObservableCollection(IEnumerable<T> collection) : base(collection) { }

        public Func<T, bool> Filter
        {
            get { return _filter; }
            set
            {
                // Only a different delegate instance re-filters.
                if (_filter == value) return;
                _filter = value;
                ApplyFilter();
            }
        }

        public IEnumerable<T> AllItems => this.Concat(_filteredItems);

        protected override void ClearItems()
        {
            base.ClearItems();
            // Hidden items are cleared along with the visible ones.
            _filteredItems.Clear();
        }

        protected override void InsertItem(int index, T item)
        {
            // During ApplyFilter, inserts skip the check.
            if (_filtering || _filter(item))
            {
                base.InsertItem(index, item);
                return;
            }

            _filteredItems.Add(item);
        }

        private void ApplyFilter()
        {
            _filtering = true;
            try
            {
                // Example: visible [1, 2, 3], hidden [4] and filter x => x % 2 == 0 leave visible
                // [2, 4] and hidden [1, 3]; returning items are appended after the visible ones.
                var recentlyFilteredInItems = this.Where(t => !_filter(t)).ToList();

                var recentlyFilteredOutItems = _filteredItems.Where(t => _filter(t)).ToList();

                recentlyFilteredInItems.ForEach(item => Remove(item));
                _filteredItems.AddRange(recentlyFilteredInItems);

                recentlyFilteredOutItems.ForEach(item => _filteredItems.Remove(item));
                this.AddRange(recentlyFilteredOutItems);
            }
            finally
            {
                _filtering = false;
            }
        }
    }
}
