// Stands in for the host framework's Siemens.Automation.DomainServices enum OnlineReturnValue, as the PLC languages name
// it: the return value of the online layer that an OnlineException carries with its error.
namespace Siemens.Automation.DomainServices
{
    public enum OnlineReturnValue
    {
        OnlineRequestAssignedToOtherConnection,
    }
}
