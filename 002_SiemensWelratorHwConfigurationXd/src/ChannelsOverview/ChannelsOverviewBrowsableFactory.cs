/*
 * Creates the channel-overview model objects: a channel entry, its parent entry and a channel
 * parameter. The methods implement the interface explicitly, so callers can reach them only
 * through IChannelsOverviewBrowsableFactory. Each call returns a new instance.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview
{
    internal class ChannelsOverviewBrowsableFactory: IChannelsOverviewBrowsableFactory
    {
        IChannelInfo IChannelsOverviewBrowsableFactory.CreateBrowsable()
        {
            return new ChannelBrowsable();
        }
        ICommonChannelsInfo IChannelsOverviewBrowsableFactory.CreateParentBrowsable()
        {
            return new ParentChannelBrowsable();
        }
        IChannelParameterInfo IChannelsOverviewBrowsableFactory.CreateChannelParam()
        {
            return new ChannelParameterInfo();
        }
    }
}
