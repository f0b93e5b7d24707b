/*
 * Wraps a HashSet so that every change made through Add, Remove or Clear raises CollectionChanged.
 * The bulk set operations are built from repeated Add and Remove calls, so listeners get one event
 * per item actually added or removed. Read-only queries go straight to the inner HashSet.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace NationalInstruments.PackageBuilder.Engine
{
    /// <summary>
    /// A set that reports the items added and removed.
    /// </summary>
    public class ObservableSet<T> : IObservableSet<T>
    {
        private readonly HashSet<T> _items = new HashSet<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public bool Add(T item)
        {
            // A duplicate is neither stored nor reported, so listeners only hear about real
            // changes.
            if (!_items.Add(item))
            {
                return false;
            }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            return true;
        }

        /// <summary>
        /// The explicit ICollection&lt;T&gt;.Add discards the result so that both interfaces go
        /// through the same notifying path.
        /// </summary>
        void ICollection<T>.Add(T item)
        {
            Add(item);
        }

        public bool Remove(T item)
        {
            if (!_items.Remove(item))
            {
                return false;
            }
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
            return true;
        }

        public void Clear()
        {
            _items.Clear();
            // Clear reports Reset without the removed items, so handlers must re-read the whole
            // set.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(T item) => _items.Contains(item);

        public void CopyTo(T[] array, int arrayIndex) => _items.CopyTo(array, arrayIndex);

        public void UnionWith(IEnumerable<T> other)
        {
            foreach (var item in other)
            {
                Add(item);
            }
        }

        public void ExceptWith(IEnumerable<T> other)
        {
            foreach (var item in other)
            {
                Remove(item);
            }
        }

        public void IntersectWith(IEnumerable<T> other)
        {
            // The items to drop are copied to a list first, because removing from _items while
            // Except is still enumerating it would break the enumeration.
            ExceptWith(_items.Except(other).ToList());
        }

        public void SymmetricExceptWith(IEnumerable<T> other)
        {
            // Distinct stops a repeated item from being toggled twice; for example, other = {a, a}
            // with a absent would add a and then remove it again. ToList takes a snapshot, so
            // passing this set itself still works.
            foreach (var item in other.Distinct().ToList())
            {
                if (!Remove(item))
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// These queries change nothing, so they delegate to the HashSet and raise no event.
        /// </summary>
        public bool IsSubsetOf(IEnumerable<T> other) => _items.IsSubsetOf(other);

        public bool IsSupersetOf(IEnumerable<T> other) => _items.IsSupersetOf(other);

        public bool IsProperSupersetOf(IEnumerable<T> other) => _items.IsProperSupersetOf(other);

        public bool IsProperSubsetOf(IEnumerable<T> other) => _items.IsProperSubsetOf(other);

        public bool Overlaps(IEnumerable<T> other) => _items.Overlaps(other);

        public bool SetEquals(IEnumerable<T> other) => _items.SetEquals(other);

        /// <summary>
        /// Enumeration follows HashSet order, which is not insertion order.
        /// </summary>
        public IEnumerator<T> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
