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
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Establishing = 4,
        Online = 5,
        ReConnecting = 6,
    }
}
