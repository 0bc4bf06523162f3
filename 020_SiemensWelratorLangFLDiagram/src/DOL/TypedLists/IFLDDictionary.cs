namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Derivation of IDictionary<typeparamref name="TValue">
    /// </typeparamref> which contains a list of IHasKey<typeparamref name="TKey"></typeparamref>
    /// </summary>
    /// <typeparam name="TValue">
    /// A class that has a member Uid
    /// </typeparam>
    /// <typeparam name="TKey">
    /// The type of Uid
    /// </typeparam>
    /// <remarks>
    /// Extented functions taken from IList.
    /// Properties derived from List.
    /// </remarks>
    public interface IFLDDictionary<TKey, TValue> : IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Gets the values of the list as an array
        /// </summary>
        TValue[] Values { get; }

        /// <summary>
        /// Gets the maximum.
        /// </summary>
        TKey Maximum { get; }

        /// <summary>
        /// Inserts the specified item at the specified index.
        /// </summary>
        /// <param name="item">
        /// The item to insert.
        /// </param>
        /// <param name="index">
        /// The index to insert the item at.
        /// </param>
        /// <returns>
        /// True if the item is successfully inserted, false if not.
        /// </returns>
        bool Insert(TValue item, int index);

        /// <summary>
        /// Add a range of items onto the list. Values of existing keys are update.
        /// </summary>
        /// <param name="items">
        /// The items to add.
        /// </param>
        /// <returns>
        /// True if items are sucessfully added, false if not.
        /// </returns>
        bool AddBulk(TValue[] items);

        /// <summary>
        /// Adds the specified item to the list.
        /// </summary>
        /// <param name="item">
        /// The item to add.
        /// </param>
        /// <returns>
        /// True if the item's added successfully, false if not.
        /// </returns>
        bool Add(TValue item);

        /// <summary>
        /// Pushes an item onto the list, adding a generated key.
        /// </summary>
        /// <param name="item">
        /// The item to push.
        /// </param>
        TValue Push(TValue item);

        /// <summary>
        /// Gets the index of the given key.
        /// </summary>
        /// <param name="key">
        /// The key to find the index of.
        /// </param>
        /// <returns>
        /// The index of the current key if found, -1 if not.
        /// </returns>
        int Index(TKey key);

        /// <summary>
        /// Does the list contain the given item.
        /// </summary>
        /// <param name="item">
        /// The item to test for.
        /// </param>
        /// <returns>
        /// True if the item is contained, False if not
        /// </returns>
        bool Contains(TValue item);

        /// <summary>
        /// Deletes the specified item from the list.
        /// </summary>
        /// <param name="item">
        /// The item to remove.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// If the item was not in the list.
        /// </exception>
        void Delete(TValue item);

        /// <summary>
        /// As <see cref="M:Siemens.Simatic.Lang.FLDiagram.DOL.TypedLists.IFLDDictionary`2.Delete(`1)"/> except inputs index.
        /// </summary>
        /// <param name="index">
        /// The index of the item to remove.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If the given index is outside of the range of the list.
        /// </exception>
        void DeleteAt(int index);

        /// <summary>
        /// Sets the item held at the specifed index within the list.
        /// </summary>
        /// <param name="index">
        /// The index to set the item.
        /// </param>
        /// <param name="item">
        /// The element to set.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// If the given index is outside of the range of the list.
        /// </exception>
        void MoveElementToIndex(int index, TValue item);

        /// <summary>
        /// Sorts the contents of the list.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If the default comparer could not be found.
        /// </exception>
        void Sort();

        /// <summary>
        /// Sorts the contents of the list using the specified comparison.
        /// </summary>
        /// <param name="comparison">
        /// The comparison to use.
        /// </param>
        void Sort(Comparison<TValue> comparison);

        /// <summary>
        /// Sorts the contents of the list using the specified comparer.
        /// </summary>
        /// <param name="comparer">
        /// The comparer to use.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If the comparer is null.
        /// </exception>
        void Sort(IComparer<TValue> comparer);

        /// <summary>
        /// Sorts the contents of the list within a given index and count using the specified comparer.
        /// </summary>
        /// <remarks>
        /// If only the first pointer is valid, it will sort elements before that pointer and its siblings.
        /// If only the second pointer is valid, it will sort elements after that pointer and its siblings.
        /// </remarks>
        /// <param name="index">
        /// Index of the item within this range.
        /// </param>
        /// <param name="count">
        /// Number of elements to sort.
        /// </param>
        /// <param name="comparer">
        /// The comparer to use.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If comparer is null.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Index must be greater than or equal to 0 and queue must not be empty.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Index must be greater than or equal to 0 and queue must not be empty.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Count must be greater than or equal to 0.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Index and count do not denote a valid range of elements in the list.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// If the default comparer could not be found.
        /// </exception>
        void Sort(int index, int count, IComparer<TValue> comparer);
    }
}
