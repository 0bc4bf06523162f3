/*
 * Acts as the root browsable of the channels overview. It holds the child channel rows in one
 * collection, created at construction, and hands that collection to the grid through a relation
 * query. It also carries grid-wide settings: the grouping flag, parameter separators, column
 * headers and child row count. Callers fill the collection through ChildBrowsables and empty it
 * with Clear. The same instance is always handed out, so a browser that already holds it sees
 * later changes.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model
{
    internal class ParentChannelBrowsable : ChannelBrowsablesBase, ICommonChannelsInfo, IChannelOverviewParentBrowsable
    {
        private readonly BrowsableCollection m_BrowsableCollection;

        public BrowsableCollection ChildBrowsables
        {
            get
            {
                return m_BrowsableCollection;
            }
        }

        internal ParentChannelBrowsable()
        {
            m_BrowsableCollection = new BrowsableCollection();
        }

        public override IBrowsableTypeInfo GetBrowsableType()
        {
            return this;
        }

        /// <summary>
        /// Only the first relation name is checked, and it must equal the GetChildBrowsables
        /// constant. Any other name, a null array or an empty array gives null.
        /// </summary>
        public override IBrowsableCollection GetRelatedObjects(
            string[] relationNames,
            IBrowsingFilter filter,
            IBrowsingSorter sorter,
            string[] preloadAttributes,
            BrowsableCollectionBehavior collectionBehavior)
        {
            if (relationNames == null ||
                relationNames.Length == 0)
            {
                return null;
            }

            if (relationNames[0].Equals(ChannelsOverviewConstants.GetChildBrowsables))
            {
                return ChildBrowsables;
            }

            return null;
        }

        public bool HasChannelGrouping { get; set; }

        public IList<byte> ParameterSeparator { get; set; }

        public IList<MultiLanguageString> ColumnHeaders { get; set; }

        public int ChildRows { get; set; }

        public void Clear()
        {
            if (m_BrowsableCollection != null)
            {
                // Removing from the last index down keeps the indices of the items not yet removed
                // unchanged.
                for (int i = m_BrowsableCollection.Count - 1; i >= 0; i--)
                {
                    m_BrowsableCollection.RemoveAt(i);
                }
            }
        }
    }
}
