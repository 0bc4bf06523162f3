using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{


	/// <summary>
	/// Extends the List class by additional functions which are missing in .NET 2.0 as .NET 3.0 features. 
	/// </summary>
	internal static class ListExtension
	{
		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="List{IPlusStatement}"/>. 
		/// </summary>
		/// <param name="list">The list to which the collection </param>
		/// <param name="collection">The collection whose elements should be added to the end of the <see cref="List{IPlusStatement}"/>. The collection itself cannot be null, but it can contain elements that are null, if type is a reference type.</param>
		/// <exception cref="ArgumentNullException"><i>collection</i> is null.</exception>
		public static void AddRange(this IList<IPlusStatement> list, IEnumerable<IPlusStatement> collection)
		{
			if (list == null)
				throw new ArgumentNullException("list");

			if (collection == null)
				throw new ArgumentNullException("collection");

			// A real List takes the fast built-in path; any other IList falls back to adding items
			// one by one in collection order.
			List<IPlusStatement> derivedList = list as List<IPlusStatement>;

			if (derivedList != null)
			{
				derivedList.AddRange(collection);
			}
			else
			{
				// If an Add throws midway, the items added before it stay in the list.
				foreach (IPlusStatement statement in collection)
				{
					list.Add(statement);
				}
			}
		}

		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="List{IIdent}"/>. 
		/// </summary>
		/// <param name="list">The list to which the collection </param>
		/// <param name="collection">The collection whose elements should be added to the end of the <see cref="List{IIdent}"/>. The collection itself cannot be null, but it can contain elements that are null, if type is a reference type.</param>
		/// <exception cref="ArgumentNullException"><i>collection</i> is null.</exception>
		public static void AddRange(this IList<IIdent> list, IEnumerable<IIdent> collection)
		{
			if (list == null)
				throw new ArgumentNullException("list");

			if (collection == null)
				throw new ArgumentNullException("collection");

			// A real List takes the fast built-in path; any other IList falls back to adding items
			// one by one.
			List<IIdent> derivedList = list as List<IIdent>;

			if (derivedList != null)
			{
				derivedList.AddRange(collection);
			}
			else
			{
				foreach (IIdent statement in collection)
				{
					list.Add(statement);
				}
			}
		}

		/// <summary>
		/// Returns specified range of elements in the source <see cref="IList{IReference}"/>.
		/// </summary>
		/// <param name="list">Source list for creating list of reference.</param>
		/// <param name="index">The zero-based index at which the range starts.</param>
		/// <param name="count">The number of elements in the range.</param>
		/// <returns>
		/// A <see cref="IList{IReference}"/> that contains the specified <paramref name="count"/> of elements
		/// from the <paramref name="index"/> range of the seleceted source list.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="list"/> is null.</exception>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> is less than 0.
		/// <br/>-or-<br/>
		/// <paramref name="count"/> is less than 0.</exception>
		/// <exception cref="ArgumentException"><paramref name="index"/> and <paramref name="count"/> do not denote a valid range of
		/// elements in the <paramref name="list"/>.</exception>
		public static IList<IReference> GetRange(this IList<IReference> list, int index, int count)
		{
			if (list == null)
				throw new ArgumentNullException("list");

			if (index < 0)
				throw new ArgumentOutOfRangeException("index");

			if (count < 0)
				throw new ArgumentOutOfRangeException("count");

			List<IReference> derivedList = list as List<IReference>;

			if (derivedList != null)
			{
				// List.GetRange does its own range check and throws ArgumentException when index +
				// count exceeds Count.
				return derivedList.GetRange(index, count);
			}

			// Example: with Count 5, index 3 and count 3 give 6 > 5 and throw; index 2 and count 3
			// copy items 2 to 4.
			if (index + count > list.Count)
				throw new ArgumentException("'index + count' exceed 'list.Count'", "count");

			// The result is a new list, so later changes to it do not touch the source list.
			IList<IReference> newList = new List<IReference>(count);
			for (int i = 0; i < count; i++)
			{
				newList.Add(list[i + index]);
			}

			return newList;
		}

		/// <summary>
		/// Removes all the elements that match the conditions defined by the specified predicate.
		/// </summary>
		/// <param name="idents">The list from which to remove the element.</param>
		/// <param name="match">The <see cref="Predicate{IIdent}"/> delegate that defines the conditions of the elements to remove.</param>
		/// <returns>
		/// The number of elements removed from the <see cref="IList{IIdent}"/>.
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="idents"/> or <paramref name="match"/> is null.</exception>
		public static int RemoveAll(this IList<IIdent> idents, Predicate<IIdent> match)
		{
			if (idents == null)
				throw new ArgumentNullException("idents");

			if (match == null)
				throw new ArgumentNullException("match");

			List<IIdent> derivedIdents = idents as List<IIdent>;

			if (derivedIdents != null)
			{
				return derivedIdents.RemoveAll(match);
			}

			int removedItems = 0;
			// Iterating a snapshot lets Remove change the list without breaking the enumeration.
			foreach (IIdent element in idents.ToList())
			{
				if (match(element))
				{
					// Remove drops the first equal element, so with duplicates the predicate runs
					// once per copy and each match removes one copy.
					idents.Remove(element);
					removedItems++;
				}
			}

			return removedItems;
		}

	}
}
