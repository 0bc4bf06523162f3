/*
 * Flattens trees in which a node that is itself an IEnumerable<T> holds its children, walking them
 * depth first. The public methods take a sequence of roots and hand each root to a private
 * per-node overload, which recurses back through the public methods.
 */
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
    internal static class EnumerableExtensions
    {
        public static IEnumerable<T> Iterate<T>(this IEnumerable<T> collection)
        {
            return collection.SelectMany<T, T>(Iterate<T>);
        }

        public static IEnumerable<T> IterateReverse<T>(this IEnumerable<T> collection)
        {
            // Reversing each level and yielding children before the node gives Iterate's order
            // backwards. For root A with children B and C, Iterate yields A, B, C and this yields
            // C, B, A.
            return collection.Reverse().SelectMany<T, T>(IterateReverse<T>);
        }

        private static IEnumerable<T> Iterate<T>(this T root)
        {
            yield return root;

            // A node that does not enumerate T yields only itself.
            if (root is IEnumerable<T> children)
            {
                foreach (var item in children.Iterate())
                {
                    yield return item;
                }
            }
        }

        private static IEnumerable<T> IterateReverse<T>(this T root)
        {
            if (root is IEnumerable<T> children)
            {
                foreach (var item in children.IterateReverse())
                {
                    yield return item;
                }
            }

            yield return root;
        }
    }
}
