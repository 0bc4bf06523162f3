/*
 * Declares four getters that each return an IPropertyAdapter for one property: the version, the
 * block name, the PLC name and the unit name.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames.Eventing
{
    internal interface IDacSubscriptionService
    {
        IPropertyAdapter GetPropertyAdapterForVersionProperty();

        IPropertyAdapter GetPropertyAdapterForBlockName();

        IPropertyAdapter GetPropertyAdapterForPLCName();

        IPropertyAdapter GetPropertyAdapterForUnitName();
    }
}
