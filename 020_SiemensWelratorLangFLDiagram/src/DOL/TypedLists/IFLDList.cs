namespace Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implements IList<typeparamref name="T"></typeparamref>, ICollection<typeparamref name="T"></typeparamref>,
    /// IEnumerable<typeparamref name="T"></typeparamref>, IEnumerable, ICloneable
    /// </summary>
    /// <remarks>
    /// Extended functions taken from <see cref="System.Collections.IList"/>
    /// Implements <see cref="ICloneable"/>
    /// </remarks>
    internal interface IFLDList<T> : IList<T>, ICloneable
    {
        /// <summary>
        /// Gets the underlying data structure of the list.
        /// </summary>
        T[] Array { get; }

        /// <summary>
        /// Gets or sets the internal capacity - an upper bound for new elements before memory needs to be reallocated.
        /// </summary>
        int Capacity { get; set; }

        /// <summary>
        /// Add a range of items onto the list.
        /// </summary>
        /// <param name="collection">
        /// The items to add.
        /// </param>
        /// <returns>
        /// The number of elements successfully added.
        /// </returns>
        int AddRange(IEnumerable<T> collection);

        /// <summary>
        /// Returns the contents of the list as an array.
        /// </summary>
        /// <returns>
        /// An array containing the list's contents.
        /// </returns>
        T[] ToArray();

        /// <summary>
        /// Returns a string represented by hash of all contents.
        /// Internal only function for debug.
        /// </summary>
        /// <returns>
        /// The hash of the list.
        /// </returns>
        string KeyString();

        /// <summary>
        /// Sorts the contents of the list using T's type's default comparer.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// If the default comparer could not be found.
        /// </exception>
        void Sort();

        /// <summary>
        /// Sorts the contents of the list using a delegate function which acts as the sort's comparer.
        /// </summary>
        /// <param name="comparison">
        /// The function to act as the sort's compare algorithm.
        /// </param>
        void Sort(Comparison<T> comparison);

        /// <summary>
        /// Sorts the contents of the list using an instance of a class which implements 
        /// IComparer interface to determine list order.
        /// </summary>
        /// <param name="comparer">
        /// The comparison algorithm to use.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If the given comparer is null.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// If the default comparer could not be found.
        /// </exception>
        void Sort(IComparer<T> comparer);

        /// <summary>
        /// Sorts a range of contents of the list starting at a given index using an instance of a class which implements 
        /// IComparer interface to determine list order.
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
        /// The comparison algorithm to use.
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
        void Sort(int index, int count, IComparer<T> comparer);

        /// <summary>
        /// Sets the item held at the specified index within the list.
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
        void MoveElementToIndex(int index, T item);

        /// <summary>
        /// Removes a range of items within the list.
        /// </summary>
        /// <param name="tv">
        /// The items to be removed from the list.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If the given collection is null.
        /// </exception>
        void RemoveRange(IEnumerable<T> tv);

        /// <summary>
        /// Adds a range of items to the list if they do not already exist.
        /// </summary>
        /// <param name="collection">
        /// The items to add.
        /// </param>
        /// <returns>
        /// The number of elements added.
        /// </returns>
        int AddRangeUnique(IEnumerable<T> collection);

        /// <summary>
        /// Adds an item to the list if it does not already exist.
        /// </summary>
        /// <param name="item">
        /// The item to add.
        /// </param>
        /// <returns>
        /// The number of elements added.
        /// </returns>
        int AddUnique(T item);

        /// <summary>
        /// Reverses the order of items in the current list instance.
        /// </summary>
        void Reverse();

        /// <summary>
        /// Gets an enumeration over the list from its end.
        /// </summary>
        /// <returns>
        /// An enumerator which can iterate over the list from its end to its start.
        /// </returns>
        IEnumerable<T> GetBackwardEnumerator();

        /// <summary>
        /// Adds an item to the end of the list.
        /// </summary>
        /// <param name="item">
        /// The item to add.
        /// </param>
        /// <returns>
        /// The index at which the value has been added.
        /// </returns>
        int Add(T item);

        /// <summary>
        /// Reverses the list and returns the result.
        /// </summary>
        /// <returns>
        /// A copy of the list with its order reversed.
        /// </returns>
        IFLDList<T> NewReverse();

        /// <summary>
        /// Inserts a range into the list.
        /// </summary>
        /// <param name="index">
        /// The index at which the first element of the given items will be added.
        /// </param>
        /// <param name="items">
        /// The items to add..
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// If the given index is outside range.
        /// </exception>
        void InsertRange(int index, T[] items);

        /// <summary>
        /// Returns an enumerator which iterates in the standard (some call it 'backward') direction.
        /// </summary>
        /// <returns>
        /// An enumerator which iterates the list from the last to the first element.
        /// </returns>
        IEnumerable<T> GetStdEnumerator();

        /// <summary>
        /// This enumerator sits between GetStdEnumerator and GetCopiedEnumerator, and the interface
        /// fixes neither its direction nor its behaviour when the list changes during enumeration.
        /// Callers must rely on the implementing list for both. Code that removes or inserts items
        /// while iterating should use GetCopiedEnumerator, which by its name iterates over a copy.
        /// </summary>
        IEnumerable<T> GetInsensitiveEnumerator();

        /// <summary>
        /// Returns a copy of the current enumerator.
        /// </summary>
        /// <returns>
        /// An enumerator which iterates the list from the last to the first element.
        /// </returns>
        IEnumerable<T> GetCopiedEnumerator();
    }
}
