/*
 * Supplies a single syslog property adapter.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface
{
    interface ISysLogOpnnessAdapter
    {
        IPropertyAdapter GetSysLogOpnsAdapter();
    }
}
