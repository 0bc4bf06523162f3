// Stands in for the host framework's Siemens.Automation.Basics.Synchronizer interface ISynchronizer, as the PLC languages name it.
namespace Siemens.Automation.Basics.Synchronizer
{
    public interface ISynchronizer
    {
        bool IsOperational { get; }

        /// <summary>A new id for a job (the trace editor's uploads and deletes of measurements).</summary>
        int CreateJobId();

        /// <summary>A barrier that keeps other jobs out while the job runs; released by disposing it.</summary>
        IJobBarrier CreateJobBarrierExclusion(int jobId);

        /// <summary>A barrier that keeps every other job out until it is disposed.</summary>
        IJobBarrier CreateJobBarrierExclusion();

        /// <summary>A barrier that keeps other jobs out while the jobs of the ids run; released by disposing it.</summary>
        IJobBarrier CreateJobBarrierExclusion(int[] jobIds);

        /// <summary>Calls the callback (with the state) once the handle is signalled or the timeout (ms, -1 none) passes.</summary>
        /// <summary>Shows the dialog modally over the owner as part of the job; the dialog's result.</summary>
        System.Windows.Forms.DialogResult ShowDialog(int jobId, System.Windows.Forms.Form dialog, System.Windows.Forms.IWin32Window owner);

        System.Threading.RegisteredWaitHandle RegisterWaitForSingleObject(System.Threading.WaitHandle waitObject, System.Threading.WaitOrTimerCallback callback, object state, int millisecondsTimeout, bool executeOnlyOnce);
    }
}
