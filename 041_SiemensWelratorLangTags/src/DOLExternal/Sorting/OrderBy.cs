using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Sorting
{
    /// <summary>
    /// Base-class for sorting properties. 
    /// </summary>
    public abstract class OrderBy
    {
        #region C'tor
        /// <summary>
        /// The constructor is internal, so only this assembly can add sort options; callers receive
        /// them as OrderBy.
        /// </summary>
        internal OrderBy(bool ascending)
        {
            this.Ascending = ascending;
        }
        #endregion
        #region Internal Properties
        
        /// <summary>
        /// Ascending is the only state; the subclass type decides which key is sorted on.
        /// </summary>
        internal bool Ascending { get; private set; }
        #endregion
        #region Internal Methods

        /// <summary>
        /// The key the tags are sorted on.
        /// </summary>
        internal abstract uint GetKey(ITag tag);

        /// <summary>
        /// Sorts the tags by the orderings in turn: the first gives the order, each next one orders
        /// the tags that all before it hold equal. No ordering keeps the tags as they are.
        /// </summary>
        internal static IEnumerable<ITag> Sort(IEnumerable<ITag> tags, IEnumerable<OrderBy> orderings)
        {
            IOrderedEnumerable<ITag> sorted = null;
            foreach (OrderBy ordering in orderings)
            {
                Func<ITag, uint> key = ordering.GetKey;
                sorted = sorted == null
                    ? (ordering.Ascending ? tags.OrderBy(key) : tags.OrderByDescending(key))
                    : (ordering.Ascending ? sorted.ThenBy(key) : sorted.ThenByDescending(key));
            }
            return sorted ?? tags;
        }
        #endregion
    }
}
