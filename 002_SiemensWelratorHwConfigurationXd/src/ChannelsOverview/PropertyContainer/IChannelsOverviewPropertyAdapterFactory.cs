/*
 * Creates a common-command property adapter from an existing property adapter, tied to the owner
 * container passed with it.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.PropertyContainer
{
    internal interface IChannelsOverviewPropertyAdapterFactory
    {
        IHwcnCommonCommandPropertyAdapter CreatePropertyAdapter(IHwcnCommonCommandPropertyContainer owner, IPropertyAdapter mddPropertyAdapter);
    }
}
