/*
 * FindIndex returns the position of the first matching item or -1, and throws
 * ArgumentNullException for a null sequence or predicate.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess
{
	static class EnumerableExtensions
	{
		public static int FindIndex<T>(this IEnumerable<T> items, T elem)
		{
			// Calls Equals on each item, so a null item throws NullReferenceException when it is
			// reached.
			return items.FindIndex(item => item.Equals(elem));
		}

		public static int FindIndex<T>(this IEnumerable<T> items, Func<T, bool> predicate)
		{
			if (items == null)
				throw new ArgumentNullException("items");
			if (predicate == null)
				throw new ArgumentNullException("predicate");

			int index = 0;
			foreach (T item in items)
			{
				if (predicate(item))
					return index;

				index++;
			}
			return -1;
		}
	}
}
