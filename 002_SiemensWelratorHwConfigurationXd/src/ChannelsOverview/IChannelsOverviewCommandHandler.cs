/*
 * Command-handler contract that maps a string identifier to the property container bound to it.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview
{
    internal interface IChannelsOverviewCommandHandler
    {
        IPropertyContainer GetPropertyContainer(string identifierOfProperties);
    }
}
