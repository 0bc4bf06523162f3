using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Extensions
{
    /// <summary>
    /// Helpers the block editor frame calls on sequences (e.g. the help service on the instruction tree).
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items and, after each, its descendants as <paramref name="children"/> gives them (depth first, in order);
        /// a null sequence of children ends the branch.
        /// </summary>
        public static IEnumerable<T> Recursive<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> children)
        {
            if (items == null)
            {
                yield break;
            }

            foreach (T item in items)
            {
                yield return item;

                foreach (T descendant in Recursive(children(item), children))
                {
                    yield return descendant;
                }
            }
        }
    }
}
