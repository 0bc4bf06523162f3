/*
 * Returns the common-command style for a property, looked up by the property's name.
 */
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.PropertyContainer
{
    internal interface IChannelOverviewCommonCommandStyleProvider
    {
        HwcnCommonCommandStyles GetStyle(string propertyName);
    }
}
