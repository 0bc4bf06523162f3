// Stands in for the host framework's object frame: a list of objects of the model, released after use; callers
// add, insert and remove objects through its list members.
using System;
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    public interface ICoreObjectCollection : IEnumerable<ICoreObject>, System.Collections.IList, IDisposable
    {
        new int Count { get; }

        new ICoreObject this[int index] { get; set; }

        /// <summary>The persistence the collection and its objects belong to.</summary>
        ICorePersistence CorePersistence { get; }

        /// <summary>How many objects the collection loads at once.</summary>
        int PageSize { get; set; }

        /// <summary>What the collection loads with its objects (attribute sets, clusters).</summary>
        ILoadParams LoadParams { get; set; }

        /// <summary>The object of the given id; null where the collection holds none.</summary>
        ICoreObject this[ObjectId id] { get; }

        /// <summary>The object of the given key (an object id); null where the collection holds none.</summary>
        ICoreObject this[object key] { get; }

        /// <summary>Whether the collection refuses changes.</summary>
        new bool IsReadOnly { get; set; }
    }
}
