/*
 * Base of the rows of the system constants grid: a row is never deleted or a link, and it supports
 * no multi-relation query. GetRelatedObjects answers only the child relation, wrapping the
 * ChildBrowsables list together with the caller's sorter, filter and behavior. Any other request
 * gets an empty collection. Subclasses supply only the browsable type.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.TagWindow.SystemTagGrid.Controller
{
    /// <summary>
    /// A row object of the system constants grid; the root holds the rows as its child browsables
    /// (relation <see cref="SystemTagGridConstants.ChildBrowsableRelationName"/>).
    /// </summary>
    internal abstract class SystemTagBaseBrowsable : IBrowsable
    {
        /// <summary>The rows below this object.</summary>
        internal IList<IBrowsable> ChildBrowsables { get; } = new List<IBrowsable>();

        public bool IsDeleted
        {
            get { return false; }
        }

        public bool IsLink
        {
            get { return false; }
        }

        public bool SupportsMultiRelationQuery
        {
            get { return false; }
        }

        public abstract IBrowsableTypeInfo GetBrowsableType();

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // A null relation array, or one without the child relation name, falls through to the
            // empty collection; the preload attributes are not used.
            if (relationNames != null && System.Array.IndexOf(relationNames, SystemTagGridConstants.ChildBrowsableRelationName) >= 0)
            {
                return new BrowsableCollection((System.Collections.ICollection)ChildBrowsables, sorter, filter, collectionBehavior);
            }
            return new BrowsableCollection(collectionBehavior);
        }
    }
}
