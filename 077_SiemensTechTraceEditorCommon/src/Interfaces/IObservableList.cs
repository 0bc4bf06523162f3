using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Siemens.TechTrace.Editor.Interfaces
{
    /// <summary>
    /// A list that reports its changes and can move an element to another index.
    /// </summary>
    public interface IObservableList<T> : IList<T>, IList, INotifyCollectionChanged
    {
        bool Move(T item, int index);

        /// <summary>The number of elements (one name for the generic and the plain list's count).</summary>
        new int Count { get; }

        /// <summary>The element at the index (one name for the generic and the plain list's indexer).</summary>
        new T this[int index] { get; set; }
    }
}
