// Stands in for the host framework's extensions of sequences.
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.Basics.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }
    }
}
