/*
 * Builds a PEList from a sequence and returns it as an IList.
 */
using Siemens.Automation.Basics.Collections.Generic;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    public static class TiaEnumerableExtensions
    {
        public static IList<TSource> ToPEList<TSource>(this IEnumerable<TSource> source)
        {
            // Null is rejected before the PEList is constructed, so the exception names the
            // caller's argument.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            return new PEList<TSource>(source);
        }
    }
}
