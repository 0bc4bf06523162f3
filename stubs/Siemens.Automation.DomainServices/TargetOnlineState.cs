// Stands in for the host framework's Siemens.Automation.DomainServices.TargetOnlineState.
namespace Siemens.Automation.DomainServices
{
    public enum TargetOnlineState
    {
        Offline, Online, OnlineMaster, ConnectionBroken
    }
}
