/*
 * Builds the browsable collection for server rows from a property container, a row browsable
 * factory and the syslog enable adapter.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData
{
    internal interface IServerPropertyBrowsableCollectionFactory
    {
        IBrowsableCollection CreateBrowsableCollection(IPropertyContainer blPropertyContainer,
                                                       IGridRowBrowsableFactory browsableFactory,
                                                       IPropertyAdapter enableSysLogAdapter);
    }
}
