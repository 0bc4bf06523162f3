using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.Interface.Extensions
{
	/// <summary>
	/// Contains extensions for IDictionary and IEnumerable.
	/// </summary>
	public static class DictionaryExtensions
	{
		/// <summary>
		/// Gets a generic dictionary as an generic dictionary.
		/// </summary>
		/// <typeparam name="TKey">the key type.</typeparam>
		/// <typeparam name="TValue">the value type.</typeparam>
		/// <param name="dictionary">the dictionary used for wrapping.</param>
		/// <returns>Returns a readOnly dictionary.</returns>
		public static IDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
		{
			if (dictionary == null)
			{
				throw new ArgumentNullException(nameof(dictionary));
			}
			// The result is a live view, so later changes to the source dictionary show through
			// it.
			return new System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>(dictionary);
		}

		/// <summary>
		/// Converts a key value pair enumeration to a generic dictionary instance.
		/// </summary>
		/// <typeparam name="TKey">the type of the key.</typeparam>
		/// <typeparam name="TValue">the type of the value.</typeparam>
		/// <param name="keyValuePairs">the key value enumeration that should be converted.</param>
		/// <returns>Returns a dictionary instance of the given key value enumeration.</returns>
		public static IDictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> keyValuePairs)
		{
			if (keyValuePairs == null)
			{
				throw new ArgumentNullException(nameof(keyValuePairs));
			}

			// A duplicate key throws ArgumentException. Given that the overload is resolved by
			// parameter types, this call goes to the LINQ selector overload and not back to this
			// method.
			return keyValuePairs.ToDictionary(t => t.Key, t => t.Value);
		}

		/// <summary>
		/// Adds an dictionary to another one by ignoring existing items.
		/// </summary>
		/// <typeparam name="TKey">the key type.</typeparam>
		/// <typeparam name="TValue">the value type.</typeparam>
		/// <param name="dictionary">the source dictionary.</param>
		/// <param name="toAdd">the dictionary that should be added.</param>
		public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, IDictionary<TKey, TValue> toAdd)
		{
			if (dictionary == null)
			{
				throw new ArgumentNullException(nameof(dictionary));
			}

			if (toAdd == null)
			{
				throw new ArgumentNullException(nameof(toAdd));
			}

			dictionary.AddRange(toAdd.AsEnumerable());
		}

		/// <summary>
		/// Adds a keyvalue pair enumeration to a dictionary.
		/// </summary>
		/// <typeparam name="TKey">The key type.</typeparam>
		/// <typeparam name="TValue">The value type.</typeparam>
		/// <param name="dictionary">The source dictionary.</param>
		/// <param name="toAdd">The dictionary that should be added.</param>
		public static void AddRange<TKey, TValue> (this IDictionary<TKey, TValue> dictionary, IEnumerable<KeyValuePair<TKey, TValue>> toAdd)
		{
			if (dictionary == null)
			{
				throw new ArgumentNullException(nameof(dictionary));
			}

			if (toAdd == null)
			{
				throw new ArgumentNullException(nameof(toAdd));
			};

			toAdd.ForEach(t => {
				// Add throws on a duplicate key. Pairs added before the duplicate stay in the
				// dictionary, so "ignoring existing items" does not hold.
				dictionary.Add(t.Key, t.Value);
			});
		}
	}
}
