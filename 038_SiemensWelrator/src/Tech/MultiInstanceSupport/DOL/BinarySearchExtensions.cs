/*
 * Binary search over a sorted non-generic IList that asks an inline comparer how each element
 * relates to a fixed key, so no key value is passed in. The search type picks the result: any
 * matching index or the complement of the insertion point, the index after the last equal element,
 * or the index of the first equal element.
 */
using System;
using System.Collections;

namespace Siemens.Welrator.Tech.MultiInstanceSupport.DOL
{
    /// <summary>
    /// Contains extension methods to search in sorted lists. (copied from LanguageModel)
    /// </summary>
    static class BinarySearchExtensions
    {
        /// <summary>
        /// Compare must return a negative value when the element sorts before the key, zero when it
        /// is equal and a positive value when it sorts after. Example for the sign sequence -1, 0,
        /// 0, 1: Fast returns 1, AppendIndex returns 3 and PrependIndex returns 1. On an empty list
        /// Fast returns ~0 and the other two return 0.
        /// </summary>
        public static int BinarySearchInline<T, TCalculator>(this IList sortedList, TCalculator calculator, BinarySearchType searchType) where TCalculator : IInlineComparer<T>
        {
            if (calculator is null)
            {
                throw new ArgumentNullException(nameof(calculator));
            }

            int low = 0;
            int high = sortedList.Count - 1;

            switch (searchType)
            {
                case BinarySearchType.Fast:
                    while (low <= high)
                    {
                        var middle = (low + high) >> 1;
                        var result = calculator.Compare((T)sortedList[middle]);
                        if (result == 0)
                        {
                            return middle;
                        }
                        if (result < 0)
                        {
                            low = middle + 1;
                        }
                        else
                        {
                            high = middle - 1;
                        }
                    }
                    // Without a match ~low is negative, and applying ~ to the result gives back
                    // the insertion point.
                    return ~low;

                case BinarySearchType.AppendIndex:
                    while (low <= high)
                    {
                        var middle = (low + high) >> 1;
                        // Equal elements move low past them, so the result lands after the last
                        // match.
                        if (calculator.Compare((T)sortedList[middle]) <= 0)
                        {
                            low = middle + 1;
                        }
                        else
                        {
                            high = middle - 1;
                        }
                    }
                    return low;

                case BinarySearchType.PrependIndex:
                    while (low <= high)
                    {
                        var middle = (low + high) >> 1;
                        var result = calculator.Compare((T)sortedList[middle]);
                        if (result < 0)
                        {
                            low = middle + 1;
                        }
                        else
                        {
                            high = middle - 1;
                        }
                    }
                    return low;

                default:
                    return -1;
            }
        }
        public interface IInlineComparer<T>
        {
            int Compare(T value);
        }
    }    
}
