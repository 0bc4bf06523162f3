// Stand-in for the host framework: the members of a collection of objects that read it anew, copy it or select
// from it (a collection in memory holds all its objects loaded).
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame.Filter;

namespace Siemens.Automation.ObjectFrame
{
    public static class CoreObjectCollectionQueries
    {
        /// <summary>The object of the given key (an object id); null where the collection holds none.</summary>
        public static ICoreObject Find(this ICoreObjectCollection collection, object key)
        {
            return collection[key];
        }

        /// <summary>The id of the object at the position in the collection.</summary>
        public static ObjectId GetIdAt(this ICoreObjectCollection collection, int index)
        {
            return collection[index].Id;
        }

        /// <summary>Reads the collection anew; a collection in memory holds its objects as they are, so there is nothing to read.</summary>
        public static void Refresh(this ICoreObjectCollection collection)
        {
        }

        /// <summary>A copy of the collection as it is now, that later changes of the collection leave as it is.</summary>
        public static ICoreObjectCollection GetSnapShot(this ICoreObjectCollection collection)
        {
            return new CoreObjectCollection(collection);
        }

        public static ICoreObject[] ToArray(this ICoreObjectCollection collection)
        {
            return Enumerable.ToArray(collection);
        }

        /// <summary>The objects of the collection that meet the filter (all where it is null), in the collection's order.</summary>
        public static ICoreObjectCollection GetFilteredCollection(this ICoreObjectCollection collection, FilterCondition filter, CollectionFlag flag)
        {
            return GetFilteredCollection(collection, filter, null, flag);
        }

        /// <summary>The objects of the collection that meet the filter (all where it is null), ordered by the sorter's criteria.</summary>
        public static ICoreObjectCollection GetFilteredCollection(this ICoreObjectCollection collection, FilterCondition filter, SortCondition sorter, CollectionFlag flag)
        {
            var parameters = new Dictionary<string, object>();
            IEnumerable<ICoreObject> selected = collection.Where(o => o != null && (filter == null || Equals(filter.Expression.Evaluate(o, parameters), true)));
            IOrderedEnumerable<ICoreObject> ordered = null;
            foreach (var criterion in sorter?.Criteria ?? Enumerable.Empty<KeyValuePair<FilterExpression, Siemens.Automation.Basics.Browsing.SortDirection>>())
            {
                FilterExpression expression = criterion.Key;
                bool descending = criterion.Value == Siemens.Automation.Basics.Browsing.SortDirection.Descending;
                System.Func<ICoreObject, object> key = o => expression.Evaluate(o, parameters);
                ordered = ordered == null
                    ? (descending ? selected.OrderByDescending(key, Comparer<object>.Default) : selected.OrderBy(key, Comparer<object>.Default))
                    : (descending ? ordered.ThenByDescending(key, Comparer<object>.Default) : ordered.ThenBy(key, Comparer<object>.Default));
            }
            return new CoreObjectCollection(ordered ?? selected) { CorePersistence = collection.CorePersistence, Filter = filter, Sort = sorter };
        }
    }
}
