// Stands in for the host framework's Siemens.Automation.DomainServices enum ReConnectStatus: whether a load connection can
// be connected again and how the last attempt went.
namespace Siemens.Automation.DomainServices
{
    public enum ReConnectStatus
    {
        Disabled,
        Failed
    }
}
