/*
 * Builds unique connection id strings either from a failsafe connection or from a controller
 * target, with a separate form for down- and upload.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.OnlineService.Connections
{
    internal interface IConnectionIdGenerator
    {
        string GetUniqueConnectionId(IFailsafeConnection fConnection);
        string GetUniqueDownUploadConnectionId(ICoreObject controllerTarget);
        string GetUniqueConnectionId(ICoreObject controllerTarget);
    }
}
