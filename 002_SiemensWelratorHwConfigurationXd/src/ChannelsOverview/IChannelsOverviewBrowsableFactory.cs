/*
 * Factory contract for the three channel-overview info objects: per-channel, shared parent and
 * per-parameter entries.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview
{
    internal interface IChannelsOverviewBrowsableFactory
    {
        Interfaces.IChannelInfo CreateBrowsable();

        Interfaces.ICommonChannelsInfo CreateParentBrowsable();

        Interfaces.IChannelParameterInfo CreateChannelParam();
    }
}
