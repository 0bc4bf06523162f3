/*
 * LINQ-style extensions: DistinctBy keeps the first element for each key in source order, and Sum
 * adds ulong values, returning 0 for an empty sequence.
 */
using System;
using System.Collections.Generic;

namespace Siemens.TechTrace.Editor.Common._Helper
{
    internal static class EnumerableExtensions
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // Because this method is an iterator, these null checks run on first enumeration, not
            // when DistinctBy is called.
            ExceptionHelper.ThrowIfNull(source, nameof(source));
            ExceptionHelper.ThrowIfNull(keySelector, nameof(keySelector));

            HashSet<TKey> seenKeys = new HashSet<TKey>();
            foreach (TSource element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }

        public static ulong Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, ulong> selector)
        {
            ExceptionHelper.ThrowIfNull(source, nameof(source));

            ulong sum = 0;
            foreach (TSource element in source)
            {
                sum += selector(element);
            }
            return sum;
        }
    }
}
