/*
 * Most-recent-first list, capped at Capacity when filled through this Add.
 */
using System.Collections.ObjectModel;

namespace NationalInstruments.PackageBuilder.Editor
{
    public class ObservableLeastRecentlyUsedList<T> : ObservableCollection<T>
    {
        public ObservableLeastRecentlyUsedList(int capacity)
        {
            Capacity = capacity;
        }

        public int Capacity { get; }

        /// <summary>
        /// With capacity 3 and [a, b, c], Add(d) drops c to give [d, a, b], then Add(b) moves b to
        /// the front: [b, d, a].
        /// </summary>
        public void Add(T item)
        {
            if (Contains(item))
            {
                var oldIndex = IndexOf(item);
                Move(oldIndex, 0);
            }
            else
            {
                if (Count == Capacity)
                {
                    this.RemoveAt(Capacity - 1);
                }

                Insert(0, item);
            }
        }
    }
}
