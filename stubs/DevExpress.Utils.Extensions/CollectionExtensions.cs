// Stands in for the DevExpress control library (no registry serves it): its extension methods that
// search lists and arrays.
using System;
using System.Collections.Generic;

namespace DevExpress.Utils.Extensions
{
    public static class CollectionExtensions
    {
        // The index of the first item the predicate accepts; -1 for none.
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        // Whether the index is one of the list's.
        public static bool IsValidIndex<T>(this IList<T> list, int index)
        {
            return list != null && index >= 0 && index < list.Count;
        }
    }
}
