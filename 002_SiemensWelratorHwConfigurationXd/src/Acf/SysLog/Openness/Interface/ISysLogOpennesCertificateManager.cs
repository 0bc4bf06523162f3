/*
 * Adds certificate adapters, with a flag for including all readable Eom attributes, and returns a
 * bool result.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Openness.Interface
{
    interface ISysLogOpennesCertificateManager
    {
        bool AddSysLogOpennesCertificateAdapters(bool isAllReadableEomAttributes);
    }
}
