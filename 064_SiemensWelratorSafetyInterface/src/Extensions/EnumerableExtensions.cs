using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.Safety.Interface.Extensions
{
	public static class EnumerableExtensions
	{
		public static IEnumerable<TSource> TakeUntil<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}
			if (predicate == null)
			{
				throw new ArgumentNullException(nameof(predicate));
			}
            // The matching item is yielded before the predicate stops the loop, so it is included.
            // Because of deferred execution, the null checks only fire when enumeration starts.
            foreach (TSource item in source)
            {
				yield return item;

				if (predicate(item))
				{
					break;
				}
            }
		}

		/// <summary>
		/// Excludes an member of an enumeration.
		/// </summary>
		/// <typeparam name="T">the generic type.</typeparam>
		/// <param name="enumerable">the sequence with the elements</param>
		/// <param name="exclude">the element that should be excluded</param>
		/// <returns>Returns the enumeration with the excluded member.</returns>
		public static IEnumerable<T> Exclude<T>(this IEnumerable<T> enumerable, T exclude)
		{
			if (enumerable == null)
			{
				throw new ArgumentNullException(nameof(enumerable));
			}

			// Every element equal to exclude is removed; repeated other elements are kept, so {1,1,2}.Exclude(2) gives {1,1}.
			return enumerable.Where(e => !EqualityComparer<T>.Default.Equals(e, exclude));
		}

		/// <summary>
		/// Adds a enumeration of values to a hashset.
		/// </summary>
		/// <typeparam name="T">the generic type.</typeparam>
		/// <param name="hashSet">the source hash set.</param>
		/// <param name="toAdd">the list that should be added.</param>
		public static void AddRange<T>(this HashSet<T> hashSet, IEnumerable<T> toAdd)
		{
			if (hashSet == null)
			{
				throw new ArgumentNullException(nameof(hashSet));
			}

			if (toAdd == null)
			{
				throw new ArgumentNullException(nameof(toAdd));
			}

			// Elements already in the set are skipped silently.
			toAdd.ForEach(t => hashSet.Add(t));
		}
		
		/// <summary>
		/// Returns the index of an element in an enumeration
		/// </summary>
		/// <typeparam name="T">the generic type</typeparam>
		/// <param name="enumerable">The source enumeration where the element index is searched.</param>
		/// <param name="element">The element which index is tried to find.</param>
		/// <returns>Returns the element index if operation has succeed or -1 if not.</returns>
		public static int IndexOf<T>(this IEnumerable<T> enumerable, T element)
		{
			if (enumerable == null)
			{
				throw new ArgumentNullException(nameof(enumerable));
			}

			// The whole sequence is copied into a list first. The method returns -1 when the
			// element is not found.
			return enumerable.ToList().IndexOf(element);
		}
		/// <summary>
		/// Adds an enumeration to a list.
		/// </summary>
		/// <typeparam name="T">the list generic type.</typeparam>
		/// <param name="list">the source list.</param>
		/// <param name="toAdd">the enumeration with elements that should be added.</param>
		public static void AddRange<T>(this IList<T> list, IEnumerable<T> toAdd)
		{
			if (list == null)
			{
				throw new ArgumentNullException(nameof(list));
			}

			if (toAdd == null)
			{
				throw new ArgumentNullException(nameof(toAdd));
			}

			toAdd.ForEach(t => list.Add(t));
		}

		/// <summary>
		/// Distincts the list by a given distinctness.
		/// </summary>
		/// <typeparam name="T">the source generic type.</typeparam>
		/// <typeparam name="K">the distincion type.</typeparam>
		/// <param name="list">the list to distinct.</param>
		/// <param name="distinct">the function to determine distinction.</param>
		/// <returns>Returns a distincted list.</returns>
		public static IList<T> DistinctBy<T, K>(this IList<T> list, Func<T, K> distinct)
		{
			if (list == null)
			{
                throw new ArgumentNullException(nameof(list));
            }

			if (distinct == null)
			{
                throw new ArgumentNullException(nameof(distinct));
            }

			// For each key the first element in list order is kept, and the groups appear in the
			// order their keys first occur.
			return list.GroupBy(t => distinct(t)).Select(t => t.First()).ToList();
		}

		/// <summary>
		/// Splits the sequence into consecutive groups of the given size, in order; the last group holds the rest
		/// (5 elements in groups of 2 give 2, 2 and 1), as 050's packed data member foreach takes its members.
		/// </summary>
		public static IEnumerable<IEnumerable<T>> SplitList<T>(this IEnumerable<T> source, int size)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}
			if (size <= 0)
			{
				throw new ArgumentOutOfRangeException(nameof(size));
			}

			var group = new List<T>(size);
			foreach (T item in source)
			{
				group.Add(item);
				if (group.Count == size)
				{
					yield return group;
					group = new List<T>(size);
				}
			}
			if (group.Count > 0)
			{
				yield return group;
			}
		}
	}
}
