/*
 * The factory creates a monitoring service access for a code block and an operand force-state
 * service. The monitoring service takes a debug trigger in Initialize and wraps watch jobs as CEM
 * debug jobs.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Monitoring
{
    /// <remarks>
    /// For UnitTests only
    /// </remarks>
    public interface ICemMonitoringServiceFactory
    {
        ICemMonitoringServiceAccess CreateMonitoringService(ICodeBlock codeBlock);
        IOperandForceStateService CreateOperandForceStateService();
    }

    /// <remarks>
    /// For UnitTests only
    /// </remarks>
    public interface ICemMonitoringService
    {
        bool Initialize(IDebugTrigger trigger);
        ICemDebugJob CreateJob(IDebugWatchJob job);
    }
}
