/*
 * Exposes the client certificate ID as a uint feature property.
 */
using Siemens.Automation.FrameApplication.PropertyServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface ISysLogClientCertificateRole
    {
        [FeatureProperty]
        uint ClientCertificate { get; set; }
    }
}
