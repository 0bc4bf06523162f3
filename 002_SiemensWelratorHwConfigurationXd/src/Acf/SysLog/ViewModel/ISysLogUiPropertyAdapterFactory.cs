/*
 * Creates a UI adapter from a business-logic adapter and an enable adapter.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.ViewModel
{
    interface ISysLogUiPropertyAdapterFactory
    {
        IPropertyAdapter CreatePropertyAdapter(IPropertyAdapter blPropertyAdapter,
                                               IPropertyAdapter enablePropertyAdapter);
    }
}
