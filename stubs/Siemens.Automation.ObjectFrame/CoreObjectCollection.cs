// Stands in for the host framework's object frame: the plain list behind ICoreObjectCollection (a relation's live
// collection changes the relation's links as it changes).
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

        /// <summary>The links of the relation the list was got for with AddToCollection (a live relation collection): what is
        /// inserted, set or removed through the list's members is linked or unlinked there; null for a plain list.</summary>
        internal List<ICoreObject> Links { get; set; }

        void System.Collections.IList.Insert(int index, object value)
        {
            Insert(index, (ICoreObject)value);
            Links?.Insert(index, (ICoreObject)value);
        }

        void System.Collections.IList.RemoveAt(int index)
        {
            RemoveAt(index);
            Links?.RemoveAt(index);
        }

        void System.Collections.IList.Remove(object value)
        {
            Remove(value as ICoreObject);
            Links?.Remove(value as ICoreObject);
        }

        ICoreObject ICoreObjectCollection.this[int index]
        {
            get => base[index];
            set
            {
                base[index] = value;
                if (Links != null)
                {
                    Links[index] = value;
                }
            }
        }

        /// <summary>A list in memory holds nothing to release.</summary>
        public void Dispose()
        {
        }
    }
}
