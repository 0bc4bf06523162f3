/*
 * Returns a message cell answering whether an online session for a given job type is permitted.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using Siemens.Automation.CommonServices;

    public interface IDebugDeviceOnlinePermission
    {
        IMessageCell GetPermissionForOnlineSession(JobType jobType);
    }
}
