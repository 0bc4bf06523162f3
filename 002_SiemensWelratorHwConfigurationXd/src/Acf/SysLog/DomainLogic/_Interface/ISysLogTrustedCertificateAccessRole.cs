/*
 * Trusted certificate IDs are held here as a single string, unlike the uint array on IServerInfo.
 */
using Siemens.Automation.FrameApplication.PropertyServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface
{
    interface ISysLogTrustedCertificateAccessRole
    {
        [FeatureProperty]
        string TrustedCertificateIds { get; set; }
    }
}
