/*
 * Exposes the syslog client auto-accept switch as a bool feature property.
 */
using Siemens.Automation.FrameApplication.PropertyServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface
{
    interface ISysLogAutoAcceptClientRole
    {
        [FeatureProperty]
        bool SysLogAutoAcceptEnabled { get; set; }
    }
}
