// Stands in for the host framework's Siemens.Automation.DomainModel.TargetOnlineState.
namespace Siemens.Automation.DomainModel
{
    public enum TargetOnlineState
    {
        Offline, Online, OnlineMaster, ConnectionBroken,
        ConnectingFailed,
        ConnectionCheck,
        No,
        NotAvailable,
        OFFLINE,
        ReadOnly,
        Tracked,
        Undefined,
        Untracked,
        VerifyTarget,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ConflictExists = 14,
        ConnectedWithConflict = 15,
        InconsistentTime = 16,
        NotConnected = 17,
        Transition = 18,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Ambiguous = 19,
        Connected = 20,
        Disconnecting = 21,
        Off = 22,
        OfflineNotReachable = 23,
        OnlineConnected = 24,
        Connecting = 25,
        Failed = 26,
        Bailable = 27,
        OnlineButExternalDataChange = 28,
        OnlineButALLOverviewMaintenance = 29,
        // Members the S7-1500 trace (076) names (values after the highest, or aliases):
        Disconnected = 30,
        DisconnectedTimedOut = 31,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Busted = 32,
        Consistent = 33,
        ESServicesOnly = 34,
        Inconsistent = 35,
        NotReachable = 36,
    }
}
