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
        VerifyTarget
    }
}
