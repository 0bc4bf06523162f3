// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.TargetDetailedOnlineState.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public enum TargetDetailedOnlineState
    {
        Offline, OnlineUpDevice, OnlingDown
    }
}
