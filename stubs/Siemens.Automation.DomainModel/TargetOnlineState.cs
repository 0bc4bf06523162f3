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
        Connecting = 19,
        Failed = 20,
        Bailable = 21,
        Connected = 22,
        OnlineButExternalDataChange = 23,
        OnlineButALLOverviewMaintenance = 24,
    }
}
