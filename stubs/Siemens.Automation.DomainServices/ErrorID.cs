// Stands in for the host framework's Siemens.Automation.DomainServices enum ErrorID, as the PLC languages name it: the
// error of a failed online request that an OnlineException carries.
namespace Siemens.Automation.DomainServices
{
    public enum ErrorID
    {
        OnlineRequestAssignedToOtherConnection,
    }
}
