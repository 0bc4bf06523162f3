// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed enum SubscriptionRouteMode, as the PLC languages name it:
// how the notices of a subscription reach the client (flags, combined by the callers).
namespace Siemens.Automation.OMSPlus.Managed
{
    [System.Flags]
    public enum SubscriptionRouteMode
    {
        ROUTE_MODE_LOCAL_CALLBACK = 1,
        ROUTE_MODE_BLOCKED_CALLBACK = 2,
        Redundant = 4,
    }
}
