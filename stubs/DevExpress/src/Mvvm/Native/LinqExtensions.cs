// Stand-in for DevExpress.Mvvm.Native's collection helpers.
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm.Native
{
    public static class LinqExtensions
    {
        public static bool IsEmptyOrSingle<T>(this IEnumerable<T> source) => !source.Skip(1).Any();

        public static void AddRange<T>(this ICollection<T> target, IEnumerable<T> items)
        {
            foreach (var item in items.ToList())
            {
                target.Add(item);
            }
        }
    }
}
