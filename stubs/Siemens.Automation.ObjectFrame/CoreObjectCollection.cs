// Stands in for the host framework's object frame: the plain list behind ICoreObjectCollection.
using System.Collections.Generic;

namespace Siemens.Automation.ObjectFrame
{
    internal sealed class CoreObjectCollection : List<ICoreObject>, ICoreObjectCollectionContainer
    {
        public CoreObjectCollection()
        {
        }

        public CoreObjectCollection(IEnumerable<ICoreObject> objects)
            : base(objects)
        {
        }

        ICorePersistence m_CorePersistence;

        /// <summary>The persistence that made the list, else that of its first object.</summary>
        public ICorePersistence CorePersistence
        {
            get { return m_CorePersistence ?? (Count > 0 ? this[0].Persistence : null); }
            internal set { m_CorePersistence = value; }
        }

        /// <summary>How many objects are loaded at once; the list holds them all, so it only keeps the value.</summary>
        public int PageSize { get; set; }

        /// <summary>What is loaded with the objects; the list holds them loaded, so it only keeps the value.</summary>
        public ILoadParams LoadParams { get; set; }

        public ICoreObject this[ObjectId id] => Find(o => o != null && o.Id.Equals(id));

        public ICoreObject this[object key] => key is ObjectId id ? this[id] : null;

        /// <summary>Whether the list is to be taken as read-only (kept as set).</summary>
        public bool IsReadOnly { get; set; }

        /// <summary>The type of the first object; the list holds objects of one type.</summary>
        public Meta.IObjectTypeInfo Type => Count > 0 && this[0] != null ? this[0].GetObjectType() : null;

        /// <summary>The condition the list was filtered by (GetFilteredCollection); null for a plain list.</summary>
        public Filter.FilterCondition Filter { get; internal set; }

        /// <summary>The order the list was sorted in (GetFilteredCollection); null for a plain list.</summary>
        public Filter.SortCondition Sort { get; internal set; }

        /// <summary>A list in memory keeps no keyed view: its objects are found by id through the indexer.</summary>
        public ICoreObjectDictionary Dictionary => null;

        public void Add(ICoreObjectCollection collection)
        {
            AddRange(collection);
        }

        /// <summary>A list in memory holds nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
