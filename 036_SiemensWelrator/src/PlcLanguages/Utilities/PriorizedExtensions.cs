using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>Makes <see cref="Priorized{T}"/> objects and their comparers.</summary>
    public static class PriorizedExtensions
    {
        /// <summary>The object together with the priority it is offered with.</summary>
        public static Priorized<T> WithPriorityOf<T>(this T priorizedObject, int priority)
        {
            return new Priorized<T>(priorizedObject, priority);
        }

        /// <summary>The comparer for priorized objects: equal where the comparer finds their objects equal, whatever their priorities.</summary>
        public static IEqualityComparer<Priorized<T>> WithPriority<T>(this IEqualityComparer<T> objectComparer)
        {
            return new PriorizedObjectEqualityComparer<T>(objectComparer);
        }
    }
}
