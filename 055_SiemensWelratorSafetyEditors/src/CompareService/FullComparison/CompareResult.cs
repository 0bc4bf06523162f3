/*
 * Holds a pair of values whose equality is decided once at construction. Tuple extensions build
 * such pairs directly, through a selector for each side, or through a selector that also gets the
 * matching side of an earlier result.
 */
using System;

namespace Siemens.Welrator.Safety.Editors.CompareService.FullComparison
{
    public class CompareResult<KValue>
    {
        public CompareResult(KValue left, KValue right)
        {
            Left = left;
            Right = right;
            // Calls Equals on left, so a null left value of a reference type throws.
            AreEqual = left.Equals(right);
        }

        public KValue Left { get; }
        public KValue Right { get; }
        public bool AreEqual { get; }
    }

    public static class CompareResultExtensions
    {
        public static CompareResult<TCompare> Compare<TCompare>(this (TCompare, TCompare) source)
        {
            return new CompareResult<TCompare>(source.Item1, source.Item2);
        }

        public static CompareResult<KValue> CompareBy<TCompare, KValue>(
            this (TCompare, TCompare) source, Func<TCompare, KValue> selector)
        {
            return (selector(source.Item1), selector(source.Item2)).Compare();
        }

        public static CompareResult<KValue> CombinedCompareBy<TCompare, KWith, KValue>(
            this (TCompare, TCompare) source, CompareResult<KWith> withSource, Func<TCompare, KWith, KValue> selector)
        {
            // Item1 is paired with withSource.Left and Item2 with withSource.Right; for isF (true,
            // false) the selector runs as (left, true) and (right, false).
            return (selector(source.Item1, withSource.Left), selector(source.Item2, withSource.Right)).Compare();
        }
    }
}
