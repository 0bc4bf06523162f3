/*
 * Exposes its child browsables as a concrete BrowsableCollection.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview
{
    interface IChannelOverviewParentBrowsable
    {
        BrowsableCollection ChildBrowsables { get; }
    }
}
