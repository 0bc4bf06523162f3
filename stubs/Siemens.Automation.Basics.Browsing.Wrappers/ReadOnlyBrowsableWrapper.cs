// Stands in for the host framework's Siemens.Automation.Basics.Browsing.Wrappers row wrapper of a read-only browsable collection:
// a grid row around the row's own browsable (InnerBrowsable), read only as its collection tells.
using System;

namespace Siemens.Automation.Basics.Browsing.Wrappers
{
    public class ReadOnlyBrowsableWrapper : BrowsableWrapperBase, IBrowsable
    {
        private readonly Func<object, bool> m_IsReadOnly;

        public ReadOnlyBrowsableWrapper(IBrowsable innerBrowsable, Func<object, bool> isReadOnly)
            : base(innerBrowsable)
        {
            m_IsReadOnly = isReadOnly;
        }

        /// <summary>Whether the row may not be changed now.</summary>
        public bool IsReadOnly => m_IsReadOnly(InnerBrowsable);

        public bool IsDeleted => InnerBrowsable.IsDeleted;
        public bool IsLink => InnerBrowsable.IsLink;
        public bool SupportsMultiRelationQuery => InnerBrowsable.SupportsMultiRelationQuery;
        public IBrowsableTypeInfo GetBrowsableType() => InnerBrowsable.GetBrowsableType();

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter, IBrowsingSorter sorter, string[] preloadAttributes = null, BrowsableCollectionBehavior collectionBehavior = BrowsableCollectionBehavior.None) =>
            InnerBrowsable.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
    }
}
