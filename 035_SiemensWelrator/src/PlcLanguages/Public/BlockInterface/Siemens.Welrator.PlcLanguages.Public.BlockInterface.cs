namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;
    using System.Text;

    /// <summary>
    /// Helpers for arrays of ids and indices, and for cutting and combining MemberID paths.
    /// </summary>
    [PublicUse]
    public static class MemberIdUtilities
    {
        /// <summary>
        /// Checks if two arrays are equal based on the function "EQU".
        /// If both array values are 'null' the function returns 'True'.
        /// If only one value is 'null' the function returns 'False'
        /// </summary>
        /// <typeparam name="T">The type of arrays.</typeparam>
        /// <param name="x">The first array.</param>
        /// <param name="y">The second array.</param>
        /// <param name="equFunc">The function to check if two elements are equal.</param>
        /// <returns>True if two lists are equal if not False.</returns>
        public static bool ArrayEquals<T>(T[] x, T[] y, Func<T, T, bool> equFunc)
        where T : IEquatable<T>
        {
            // The delegate is checked first, so a null equFunc throws even for identical or null
            // arrays.
            if (equFunc == null)
            {
                throw new ArgumentNullException(nameof(equFunc));
            }

            // Shortcut, same instances and null
            if (x == y)
            return true;

            if (x == null)
            {
                return false;
            }

            if (y == null)
            {
                return false;
            }

            if (x.Length != y.Length)
            {
                return false;
            }

            for (var i = 0; i < x.Length; i++)
            {
                if (!equFunc(x[i], y[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Checks if two lists are equal.
        /// </summary>
        /// <typeparam name="T">The type of lists.</typeparam>
        /// <param name="x">The first list.</param>
        /// <param name="y">The second list.</param>
        /// <returns>True if two lists are equal if not False.</returns>
        public static bool ArrayEquals<T>(T[] x, T[] y)
            where T : IEquatable<T>
        {
            // Shortcut, same instances and null
            if (x == y)
            return true;

            if (x == null)
            {
                return false;
            }

            if (y == null)
            {
                return false;
            }

            if (x.Length != y.Length)
            {
                return false;
            }

            // Compared from the last element; the order does not change the result.
            var i = x.Length;
            while (--i >= 0)
            {
                if (!x[i].Equals(y[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Creates a new array and copies all values of <paramref name="array"/> and adds the given <paramref name="item"/>
        /// a the end of the array.
        /// </summary>
        /// <typeparam name="T">The array type.</typeparam>
        /// <param name="array">The array to copy.</param>
        /// <param name="item">The item to add.</param>
        /// <returns>New array.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        public static T[] Append<T>(this T[] array, T item)
        {
            if (array == null)
            {
                throw new ArgumentNullException(nameof(array));
            }

            // Always allocates a new array of length + 1 and leaves the input unchanged, so
            // appending in a loop copies every time.
            var len = array.Length;
            var items = new T[len + 1];
            array.CopyTo(items, 0);
            items[len] = item;
            return items;
        }

        /// <summary>
        /// Converts the array into a string with the scheme '[val0,val1,val2]'.
        /// </summary>
        /// <typeparam name="T">The type of elements in this array.</typeparam>
        /// <param name="sb">The appending target.</param>
        /// <param name="values">The enumeration specifying the elements.</param>
        public static void AppendArray<T>(this StringBuilder sb, T[] values)
        {
            if (sb == null)
            {
                throw new ArgumentNullException(nameof(sb));
            }

            // Null or empty writes nothing, so "[]" never appears; {1, 2} gives "[1,2]".
            if (values == null || values.Length == 0)
            {
                return;
            }

            var seperator = '[';
            for (var i = 0; i < values.Length; i++, seperator = ',')
            {
                sb.Append(seperator);
                sb.Append(values[i]);
            }

            sb.Append(']');
        }

        /// <summary>
        /// Evaluates each item in both arrays and sort by size.
        /// </summary>
        /// <typeparam name="T">The array types.</typeparam>
        /// <param name="x">The first array.</param>
        /// <param name="y">The second array.</param>
        /// <returns> A signed number indicating the relative values of x and y below.
        /// Value            Meaning
        /// Less than zero - This instance is less than value.
        /// Zero   this instance is equal to value.
        /// Greater than zero  This instance is greater than value or value is a null reference (Nothing in Visual Basic).</returns>
        public static int CompareTo<T>(T[] x, T[] y)
        where T : IComparable<T>
        {
            // Null sorts before any array. After that, elements are compared in order and a prefix
            // sorts before its extensions: {1, 2} < {1, 2, 0} < {1, 3}. An element difference is
            // returned as the element's own CompareTo result, not clamped to -1 or 1.
            if (x == null)
            {
                return y == null ? 0 : -1;
            }

            if (y == null)
            {
                return 1;
            }

            for (var i = 0; i < Math.Min(x.Length, y.Length); ++i)
            {
                var diff = x[i].CompareTo(y[i]);
                if (diff != 0)
                {
                    return diff;
                }
            }

            if (x.Length != y.Length)
            {
                return x.Length > y.Length ? 1 : -1;
            }

            return 0;
        }

        public static MemberID Combine(this MemberID left, MemberID right)
        {
            // Concatenates without stripping root or section ids, e.g. {50} with {51, 52} gives
            // {50, 51, 52}. Empty and Root each add a 0 level, since both read as the root path.
            var newPath = new uint[left.Depth + right.Depth];
            Array.Copy(left.IdPathNoClone, 0, newPath, 0, left.Depth);
            Array.Copy(right.IdPathNoClone, 0, newPath, left.Depth, right.Depth);

            // Always allocated; the constructor drops it when no level has an index. The per-level
            // index arrays are shared with the inputs.
            var newIndices = new int[left.Depth + right.Depth][];
            if (left.IndicesNoClone != null)
            {
                Array.Copy(left.IndicesNoClone, 0, newIndices, 0, left.Depth);
            }

            if (right.IndicesNoClone != null)
            {
                Array.Copy(right.IndicesNoClone, 0, newIndices, left.Depth, right.Depth);
            }

            var newMemberId = new MemberID(newPath, newIndices);
            return newMemberId;
        }

        public static bool GetRelativeMemberIDTo(this MemberID mid, MemberID cutPrefix, out MemberID relativeMId)
        {
            // The result is Empty on every false return. At equal depth the result is also Empty
            // and true is returned when the path starts with the prefix.
            relativeMId = MemberID.Empty;

            var cutDepth = mid.Depth - cutPrefix.Depth;
            if (cutDepth < 0)
            {
                return false;
            }

            if (cutDepth == 0)
            {
                return mid.StartsWithIdPath(cutPrefix);
            }

            // A root prefix matches any path, so it still cuts one level: {50, 51} relative to
            // root gives {51}. Likewise {50, 51, 52} relative to {50} gives {51, 52}.
            if (!mid.StartsWithIdPath(cutPrefix))
            {
                return false;
            }

            var newPath = new uint[cutDepth];
            // The cast copies the path, and IndicesArray copies only the outer array.
            Array.Copy((uint[])mid, cutPrefix.Depth, newPath, 0, cutDepth);
            int[][] newIndices = null;
            if (mid.HasIndices)
            {
                newIndices = new int[cutDepth][];
                Array.Copy(mid.IndicesArray, cutPrefix.Depth, newIndices, 0, cutDepth);
            }

            relativeMId = new MemberID(newPath, newIndices);
            return true;
        }
    }
}
