// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineUpdatePriority.
namespace Siemens.Automation.DomainServices
{
    public enum OnlineUpdatePriority
    {
        LowPriority,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Fast = 1,
        High = 2,
        Inactive = 3,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Mirror = 4,
    }
}
