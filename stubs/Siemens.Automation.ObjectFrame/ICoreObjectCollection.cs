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

        /// <summary>The type of the objects the collection holds; null while it holds none.</summary>
        Meta.IObjectTypeInfo Type { get; }

        /// <summary>The condition the collection's objects were selected by; null for a plain list.</summary>
        Filter.FilterCondition Filter { get; }

        /// <summary>The order the collection's objects were selected in; null for a plain list.</summary>
        Filter.SortCondition Sort { get; }

        /// <summary>The keyed view of the collection; null where the collection keeps none.</summary>
        ICoreObjectDictionary Dictionary { get; }
    }
}
