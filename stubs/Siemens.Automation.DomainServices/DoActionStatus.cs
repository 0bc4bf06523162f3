// Stands in for the host framework's Siemens.Automation.DomainServices enum DoActionStatus, as the PLC languages name it:
// the outcome of the action of a load condition (ILoadCondition.DoAction) during a download.
namespace Siemens.Automation.DomainServices
{
    public enum DoActionStatus
    {
        Finished,
        Failed,
        Unsupported
    }
}
