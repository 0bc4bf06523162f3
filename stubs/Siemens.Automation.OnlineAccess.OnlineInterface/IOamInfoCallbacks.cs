// Stands in for the host framework's Siemens.Automation.OnlineAccess.OnlineInterface: the callbacks registered for one kind
// of notification of a connection or job item (its state changes, polled or changed values).
namespace Siemens.Automation.OnlineAccess.OnlineInterface
{
    public interface IOamInfoCallbacks
    {
        void RegisterCallback(OamInfoCallback callback, OamClientInfoFlags flags, object clientSource);

        void UnregisterCallback(OamInfoCallback callback);
    }
}
