using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions
{
    /// <summary>
    /// Comparisons of arrays.
    /// </summary>
    public static class ArrayExtensions
    {
        /// <summary>
        /// True where both arrays are null, or hold equal elements in the same order.
        /// </summary>
        public static bool AreEqual<T>(T[] first, T[] second)
        {
            if (ReferenceEquals(first, second))
            {
                return true;
            }
            if (first == null || second == null || first.Length != second.Length)
            {
                return false;
            }
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < first.Length; i++)
            {
                if (!comparer.Equals(first[i], second[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
