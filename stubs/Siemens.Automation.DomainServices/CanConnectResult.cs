// Stands in for the host framework's Siemens.Automation.DomainServices.CanConnectResult: what stands in the way of a
// connection over IP (flags).
namespace Siemens.Automation.DomainServices
{
    [System.Flags]
    public enum CanConnectResult
    {
        AlreadyAssigned = 1,
        RoutingLoopDetected = 2
    }
}
