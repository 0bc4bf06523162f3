/*
 * Public role exposing the syslog enable switch as a bool feature property.
 */
using Siemens.Automation.FrameApplication.PropertyServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    public interface ISysLogDataAccessRole
    {
        [FeatureProperty]
        bool EnableSysLogLevel { get; set; }
    }
}
