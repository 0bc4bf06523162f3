// Stands in for the host framework's Siemens.Automation.DomainServices enum OnlineStateTransition, as the PLC languages name it: how a target's online state changed.
namespace Siemens.Automation.DomainServices
{
    public enum OnlineStateTransition
    {
        CheckingCompleted,
        Connect,
        Connected,
        ConnectionClosed,
        Disconnect,
        Disconnected,
        Disconnecting,
        DownloadToPLC,
        GoingOffline,
        GoingOnline,
        HSystemConnected,
        HSystemDisconnected,
        Offline,
        OfflineToOnline,
        OnlineActive,
        OnlineChanged,
        OnlineStatusActivated,
        OnlineToOffline,
        ToDisconnected,
        TransitionedToOnline,
    }
}
