// Stands in for the host framework's Siemens.Automation.Basics.Online interface ICallbackScope, as the PLC languages name it.
namespace Siemens.Automation.Basics.Online
{
    public interface ICallbackScope
    {
        /// <summary>Runs the action, synchronized as asked, while the scope is alive; does nothing once it is gone.</summary>
        void ExecuteIfAlive(CallbackSynchronization synchronization, System.Action action);
    }
}
