using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments
{
    /// <summary>
    /// Collection helpers, callable as extension methods or through the class name.
    /// </summary>
    public static class EnumerableHelper
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            return new[] { item };
        }

        /// <summary>
        /// The roots and all their descendants, each node once even when it is reached through
        /// several parents or a cycle. Parents come before their children.
        /// </summary>
        public static IEnumerable<T> GetUniqueTreeNodes<T>(this IEnumerable<T> roots, Func<T, IEnumerable<T>> getChildren)
        {
            var visited = new HashSet<T>();
            var pending = new Queue<T>(roots);
            while (pending.Count > 0)
            {
                var node = pending.Dequeue();
                if (node == null || !visited.Add(node))
                {
                    continue;
                }
                yield return node;
                foreach (var child in getChildren(node) ?? Enumerable.Empty<T>())
                {
                    pending.Enqueue(child);
                }
            }
        }
    }
}
