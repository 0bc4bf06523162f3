using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// This class defines extension method for the IE numerable type.
    /// </summary>
    [PublicUse]
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The item as a sequence of one.
        /// </summary>
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// The items, or an empty sequence where there are none (null).
        /// </summary>
        public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> items)
        {
            return items ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Tells whether the untyped enumerable holds the item (by Equals); a null enumerable holds nothing.
        /// </summary>
        public static bool Contains(System.Collections.IEnumerable items, object item)
        {
            if (items == null)
            {
                return false;
            }
            foreach (object element in items)
            {
                if (Equals(element, item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Joins a string IEnumerable type to a single string value, using the specified separator.
        /// </summary>
        /// <typeparam name="T">Generic type of elements to join.</typeparam>
        /// <param name="data">Enumerable data to join.</param>
        /// <param name="separator">A string (or a concatenation of subsequent strings) to be added after each element.</param>
        /// <returns>Single string joining all strings of the enumerable.</returns>
        public static string Join<T>(this IEnumerable<T> data, string separator)
        {
            // Null elements become empty strings. Null data gives an empty string, and a null or
            // empty separator becomes ":" in the converter overload.
            return data.Join(arg => (arg == null) ? string.Empty : arg.ToString(), separator);
        }
        
        /// <summary>
        /// Joins a string IEnumerable type to a single string value, using ':' as separator if the separator is null.
        /// </summary>
        /// <param name="data">Enumerable data to join.</param>
        /// <param name="separator">A string (or a concatenation of subsequent strings) to be added after each element.</param>
        /// <returns>Single string joining all strings of the enumerable.</returns>
        public static string Join(this IEnumerable<string> data, string separator = "")
        {
            if (data == null)
            {
                return string.Empty;
            }
            // Only a null separator becomes ":". The default "" joins with no separator, unlike
            // the converter overload. string.Join writes null elements as empty strings.
            return string.Join(separator ?? ":", data.ToArray());
        }
 
        /// <summary>
        /// Joins an enumerable to a single string, using the specified separator.
        /// </summary>
        /// <typeparam name="T">Generic type of elements within the enumerable.</typeparam>
        /// <param name="data">Enumerable data to join.</param>
        /// <param name="converter">A function transforming the specific element into a string.</param>
        /// <param name="separator">A string (or a concatenation of subsequent strings) to be added after each element.</param>
        /// <returns>String joining all elements of the enumerable using the specified converter.</returns>
        public static string Join<T>(this IEnumerable<T> data, Func<T, string> converter, string separator)
        {
            if (data == null)
            {
                return string.Empty;
            }

            if (converter == null)
            {
                throw new ArgumentNullException("converter");
            }

            // An empty separator is also replaced, so this overload cannot join with no separator.
            if (string.IsNullOrEmpty(separator))
            {
                separator = ":";
            }

            var toBeJoined = new StringBuilder();
            var isFirst = true;
            foreach (T singleElement in data)
            {
                if (!isFirst) {
                    toBeJoined.Append(separator);
                }
                isFirst = false;
                toBeJoined.Append(converter(singleElement));
            }

            return toBeJoined.ToString();
        }
        
        /// <summary>
        /// Concatenates additional items to an enumerable.
        /// </summary>
        /// <typeparam name="T">Type of items to be concatenated.</typeparam>
        /// <param name="enumerableToExtend">Enumerable to concatenate.</param>
        /// <param name="additionals">Elements to add to the enumerable.</param>
        /// <remarks>
        /// Will return an object equal to Linq's modern pragmatic 'IEnumerable&lt;T>.Concat(IEnumerable&lt;T>)'
        /// but will accept an array of additional objects.
        /// Will not modify the original object (ordering) but an object representing the operation.
        /// </remarks> 
        /// <exception cref="ArgumentNullException">
        /// Will throw if the enumerable is null.
        /// </exception>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> enumerableToExtend, params T[] additionals)
        {
            // Because this is an iterator, the null check runs when enumeration starts, not at the
            // call.
            if (enumerableToExtend == null)
            {
                throw new ArgumentNullException("enumerableToExtend");
            }

            // Nothing is buffered: the source is read again on each enumeration, in its own order,
            // followed by the additional items.
            foreach (var i in enumerableToExtend)
            {
                yield return i;
            }

            foreach (var i in additionals)
            {
                yield return i;
            }
        }
    }
}
