// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineTreeService.TargetDetailedOnlineState.
namespace Siemens.Automation.DomainServices.OnlineTreeService
{
    public enum TargetDetailedOnlineState
    {
        Offline, OnlineUpDevice, OnlingDown,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        OnlineConnected = 3,
        /// <summary>The name the PLC languages give <see cref="Offline"/>.</summary>
        NotOnline = Offline,
    }
}
