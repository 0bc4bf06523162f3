/*
 * Builds one common-command property container from a sequence of property adapters, the container
 * type that adapter factories take as owner.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ChannelsOverview.PropertyContainer
{
    internal interface IChannelsOverviewPropertyContainerFactory
    {
        IHwcnCommonCommandPropertyContainer CreatePropertyContainer(IEnumerable<IPropertyAdapter> propertyAdapters);
    }
}
