/*
 * Chooses a UI adapter for a business-logic property by its property name and wraps the property
 * in the adapter that matches it. The enable adapter passed as the second argument is used only
 * for the transport-protocol property; the other cases ignore it.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData.Adapter;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData.Browsable;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{
/// <summary>
/// Factory which creates an appropriate ui property adapter for required properties
/// </summary>
internal class SysLogUiPropertyAdapterFactory : ISysLogUiPropertyAdapterFactory
{
    IPropertyAdapter ISysLogUiPropertyAdapterFactory.CreatePropertyAdapter(IPropertyAdapter blPropertyAdapter,
        IPropertyAdapter enablePropertyAdapter)
    {
        IPropertyAdapter sysLogUiPropertyAdapter = null;
        switch (blPropertyAdapter.PropertyName)
        {
            case "EnableSystemLogging":
                sysLogUiPropertyAdapter = new EnableSysLogUiAdapter(blPropertyAdapter);
                break;
            case "TransportProtocol":
                sysLogUiPropertyAdapter = new TransportProtocolUiAdapter(blPropertyAdapter, enablePropertyAdapter);
                break;
            case "ServerPropertyContainers":
                // The grid adapter ignores the business-logic adapter and exposes a new top-level
                // browsable as its value, which is read-only and disabled.
                sysLogUiPropertyAdapter = new ServerPropertyGridAdapter(new SysLogServerTopLevelBrowsable());
                break;
        }

        // Any other property name matches no case, so null is returned.
        return sysLogUiPropertyAdapter;
    }
}
}
