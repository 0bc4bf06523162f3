using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>Sorting of hardware objects.</summary>
    public static class SortingUtility
    {
        /// <summary>The elements ordered by the number the criterion gives each (e.g. its position number); equal ones keep their order.</summary>
        public static IEnumerable<T> SortElementsByCriteria<T>(this IEnumerable<T> elements, Func<T, int> criterion)
        {
            return (elements ?? Enumerable.Empty<T>()).OrderBy(criterion).ToList();
        }
    }
}
