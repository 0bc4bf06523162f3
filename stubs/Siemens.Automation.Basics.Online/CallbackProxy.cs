// Stands in for the host framework's Siemens.Automation.Basics.Online class CallbackProxy, as the PLC languages name it:
// wraps a delegate so that it runs through a callback scope.
namespace Siemens.Automation.Basics.Online
{
    public static class CallbackProxy
    {
        /// <summary>A delegate taking the method's arguments as one array, that runs the method while the scope is alive.</summary>
        public static System.Delegate Create(ICallbackScope scope, System.Delegate method, CallbackSynchronization synchronization)
        {
            return new System.Action<object[]>(args => scope.ExecuteIfAlive(synchronization, () => method.DynamicInvoke(args)));
        }
    }
}
