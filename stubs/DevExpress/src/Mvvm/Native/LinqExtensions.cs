// Stand-in for DevExpress.Mvvm.Native's LINQ helper IsEmptyOrSingle.
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.Mvvm.Native
{
    public static class LinqExtensions
    {
        public static bool IsEmptyOrSingle<T>(this IEnumerable<T> source) => !source.Skip(1).Any();
    }
}
