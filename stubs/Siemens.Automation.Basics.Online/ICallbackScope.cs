// Stands in for the host framework's Siemens.Automation.Basics.Online interface ICallbackScope, as the PLC languages name it:
// the scope online callbacks run in, which ends when its owner goes away.
namespace Siemens.Automation.Basics.Online
{
    public interface ICallbackScope
    {
        /// <summary>Runs the action, synchronized as asked, while the scope is alive; once it has ended, nothing is run.</summary>
        void ExecuteIfAlive(CallbackSynchronization synchronization, System.Action action);

        /// <summary>As <see cref="ExecuteIfAlive(CallbackSynchronization, System.Action)"/>, for the synchronizer's job.</summary>
        void ExecuteIfAlive(CallbackSynchronization synchronization, System.Action action, int jobId);
    }
}
