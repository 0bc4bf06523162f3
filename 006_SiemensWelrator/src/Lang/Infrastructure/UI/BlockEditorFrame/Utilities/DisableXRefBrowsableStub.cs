/*
 * Supplies a placeholder browsable object that reports itself as neither deleted nor a link and
 * does not support multi-relation queries. It hands out one fixed type descriptor created at
 * construction and answers every relation query with null.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.Infrastructure.UI.BlockEditorFrame.Utilities
{
    internal class DisableXRefBrowsableStub : IBrowsable
    {
        private readonly IBrowsableTypeInfo m_BrowsableTypeInfo;

        public DisableXRefBrowsableStub()
        {
            m_BrowsableTypeInfo = new DisableXRefBrowsableTypeStub();
        }

        public bool IsDeleted => false;
        public bool IsLink => false;
        public bool SupportsMultiRelationQuery => false;

        public IBrowsableTypeInfo GetBrowsableType()
        {
            return m_BrowsableTypeInfo;
        }

        public IBrowsableCollection GetRelatedObjects(string[] relationNames, IBrowsingFilter filter,
            IBrowsingSorter sorter, string[] preloadAttributes, BrowsableCollectionBehavior collectionBehavior)
        {
            // Returns null whatever relation names, filter or sorter are passed, so no related
            // objects are produced.
            return null;
        }
    }
}
