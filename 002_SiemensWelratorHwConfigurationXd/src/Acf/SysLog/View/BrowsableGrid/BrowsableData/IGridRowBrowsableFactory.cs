/*
 * Turns a grid row's business-logic property container, together with an enable adapter, into a
 * browsable.
 */
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.View.BrowsableGrid.BrowsableData
{
    interface IGridRowBrowsableFactory
    {
        IBrowsable CreateBrowsable(IPropertyContainer rowBlPropertyContainer, IPropertyAdapter enablePropertyAdapter);
    }
}
