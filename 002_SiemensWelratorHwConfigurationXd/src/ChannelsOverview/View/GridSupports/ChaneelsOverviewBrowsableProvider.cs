/*
 * Supplies the children of rows in the channels overview tree and reads live data from the generic
 * browser. A channel row's children come from the controller's AssociatedBrowsables, keyed by the
 * integer held in the property named by its first parameter's column. Every other parent is
 * handled by the standard provider.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.ViewData;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.View.GridSupports
{
    class ChaneelsOverviewBrowsableProvider : StandardBrowsableProvider
    {
        private IChannelsOverviewController m_channelsOverviewController;
        public ChaneelsOverviewBrowsableProvider(IGenericBrowser genericBrowser,
                                                   IChannelsOverviewController controller)
            : base(genericBrowser, BrowsableCollectionBehavior.LiveData )
        {
            m_channelsOverviewController = controller;
        }
        protected override IBrowsableCollection OnGetChildren(IBrowsable parent)
        {

            IBrowsableCollection children;

            IPropertyContainer browsable = parent as IPropertyContainer;

            IChannelInfo channel = parent as IChannelInfo;
            if (channel != null)
            {
                // Only the first parameter's column supplies the key.
                IChannelParameterInfo param = channel.ChannelParamtersInfos[0];
                IPropertyAdapter adapter = browsable[param.columnName];
                if (adapter != null)
                {
                    // The value is read through its string form, so a property holding 8 selects
                    // the list stored under key 8.
                    int sequence = Convert.ToInt32(adapter.PropertyValue.ToString());
                    List<IBrowsable> associatedChildBrowsables;
                    if (m_channelsOverviewController.AssociatedBrowsables.TryGetValue(sequence, out associatedChildBrowsables))
                    {
                        children = new BrowsableCollection(associatedChildBrowsables);
                    }
                    else
                    {
                        // A sequence with no associated list yields an empty collection rather
                        // than falling back to the standard browser.
                        children = new BrowsableCollection();
                    }
                    return children;
                }
            }
            // Non-channel parents, and channels whose first parameter column has no adapter, are
            // handled by the standard browser.
            return base.OnGetChildren(parent);
        }
        /// <summary>
        /// A row is expandable when the first parameter with an adapter holds a multiple of
        /// ChildRows. With ChildRows 4, sequences 0, 4 and 8 have children and 1 to 3 do not. Later
        /// parameters are never checked. Every other parent uses the standard browser.
        /// </summary>
        protected override bool OnHasChildren(IBrowsable parent)
        {
            IChannelInfo channel = parent as IChannelInfo;
            if (channel == null)
            {
                return base.OnHasChildren(parent);
            }
            // ChildRows is read from the controller's parent browsable, which is cast to
            // ICommonChannelsInfo here.
            int channel_rows = (m_channelsOverviewController.ChannelParentBrowsable as ICommonChannelsInfo).ChildRows;
            IPropertyContainer browsable = parent as IPropertyContainer;
            foreach (IChannelParameterInfo param in channel.ChannelParamtersInfos)
            {
                IPropertyAdapter adapter = browsable[param.columnName];
                if (adapter != null)
                {
                    if (Convert.ToInt32(adapter.PropertyValue.ToString()) % channel_rows == 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            // Reached only when no parameter of the channel has an adapter.
            return false;
        }
    }
}
