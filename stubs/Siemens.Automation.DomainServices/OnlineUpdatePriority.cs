// Stands in for the host framework's Siemens.Automation.DomainServices.OnlineUpdatePriority.
namespace Siemens.Automation.DomainServices
{
    public enum OnlineUpdatePriority
    {
        LowPriority
    }
}
