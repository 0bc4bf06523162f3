// Stands in for the host framework's Siemens.Automation.Basics.Synchronizer interface IJobbasedSynchronizeInvoke.
namespace Siemens.Automation.Basics.Synchronizer
{
    public interface IJobbasedSynchronizeInvoke
    {
        /// <summary>Whether a call must be handed to the synchronizing thread (062's adapter asks).</summary>
        bool InvokeRequired { get; }

        /// <summary>Queues the call under the job.</summary>
        System.IAsyncResult BeginInvoke(System.Delegate method, object[] args, int jobId);

        /// <summary>The result of a queued call, once it has run.</summary>
        object EndInvoke(System.IAsyncResult result);

        /// <summary>Runs the call under the job and gives its result.</summary>
        object Invoke(System.Delegate method, object[] args, int jobId);
    }
}
