/*
 * Holds the transport protocol as a plain int feature property; comparing it with an enum needs an
 * explicit cast.
 */
using Siemens.Automation.FrameApplication.PropertyServices;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    interface ISysLogTransportProtocolAccessRole
    {
        [FeatureProperty]
        int TransportProtocol { get; set; }
    }
}
