/*
 * Declares a service, registered under a fixed service id, that creates remaining mode time
 * monitor jobs for an F-CPU.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Core.DebugJobService
{
    [DlcServiceId("Siemens.Welrator.Safety.Core.DebugJobService.FailsafeDebugJobService")]
	internal interface IFailsafeDebugJobService
    {
       IFailsafeDebugJob CreateRemainingModeTimeMonitorJob(IFCpu cpu,int intervalMs);
    }
}
