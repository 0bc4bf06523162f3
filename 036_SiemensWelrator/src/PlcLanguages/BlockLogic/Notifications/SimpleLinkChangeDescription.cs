/*
 * Tracks how links of one relation have changed by folding additions and removals into one
 * LinkChangeType.
 */
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Notifications
{
    public class SimpleLinkChangeDescription : ILinkChangeDescription
    {
        private readonly int m_RelationId;

        /// <summary>
        /// The type filter is left null.
        /// </summary>
        public SimpleLinkChangeDescription(int relationId, LinkChangeTypes changeType)
            : this(relationId, changeType, null)
        {
        }

        public SimpleLinkChangeDescription(int relationId, LinkChangeTypes changeType, TypeId[] typeFilter)
        {
            m_RelationId = relationId;
            LinkChangeType = changeType;
            TypeFilter = typeFilter;
        }

        public void AddLinkAddition()
        {
            // None plus an addition becomes Added and Removed plus an addition becomes Changed;
            // Added and Changed stay as they are. For example, None, then a removal, then an
            // addition ends as Changed.
            switch (LinkChangeType)
            {
                case LinkChangeTypes.None:
                    LinkChangeType = LinkChangeTypes.Added;
                    break;
                case LinkChangeTypes.Removed:
                    LinkChangeType = LinkChangeTypes.Changed;
                    break;
            }
        }

        public LinkChangeTypes LinkChangeType { get; private set; }

        public int RelationId
        {
            get { return m_RelationId; }
        }

        public TypeId[] TypeFilter { get; private set; }

        public void AddLinkRemoval()
        {
            // This mirrors AddLinkAddition: None becomes Removed, Added becomes Changed, and
            // Removed or Changed is kept.
            switch (LinkChangeType)
            {
                case LinkChangeTypes.None:
                    LinkChangeType = LinkChangeTypes.Removed;
                    break;
                case LinkChangeTypes.Added:
                    LinkChangeType = LinkChangeTypes.Changed;
                    break;
            }
        }
    }
}
