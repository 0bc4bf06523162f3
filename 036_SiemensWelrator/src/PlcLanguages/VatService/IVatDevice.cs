/*
 * Describes a debug device as seen by the variable-table service. It gives the underlying debug
 * device and its string form, the owning service, expected and actual PDU size, and connection
 * state. It also offers job checks, the active force table and switching of periphery outputs.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
namespace Siemens.Welrator.PlcLanguages.VatService
{
    public interface IVatDevice
    {
        IDebugDevice Device { get; }
        string DeviceString { get; }
        IVatService Service { get; }
        bool OfflineOnlineMismatch { get; }
        bool IsPlusDevice { get; }
        int ExpectedPduSize { get; }
        int PduSize { get; }
        IDebugFailsafeService FailsafeService { get; }
        ICoreObject ControllerTarget { get; }
        /// <summary>Determines whether the device is connected right now.</summary> 
        /// <returns>  <c>true</c> if this instance is connected; otherwise, <c>false</c>.</returns>
        bool IsConnected();
        bool IsJobRunning(JobType type, out bool bVatKnown, out bool bCpiKnown);
        bool CanJob(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.JobType iType);
        IVarTable GetActiveForceTable();
        /// <summary>
        /// Starts a job that enables or disables periphery outputs, passes the result to the given
        /// handler and returns the job.
        /// </summary>
        IDebugJob PeripheryOutputs(bool enable, JobResultHandler jobResultAsync);
        bool IsResponsibleForEnabledPeripheralOutput(IVarTable table);
        void FireConnectionStateChangeOffline();
    }
}
