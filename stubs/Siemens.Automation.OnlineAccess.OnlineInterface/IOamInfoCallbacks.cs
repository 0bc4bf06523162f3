// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the callbacks registered for one kind
// of notification of a connection or job item (its state changes, polled or changed values).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamInfoCallbacks
    {
        /// <summary>Registers the callback; 0 where that succeeds.</summary>
        int RegisterCallback(OamInfoCallback callback, OamClientInfoFlags flags, object clientSource);

        /// <summary>Unregisters the callback; 0 where that succeeds.</summary>
        int UnregisterCallback(OamInfoCallback callback);
    }
}
