// Stands in for the host framework's Siemens.Automation.DomainServices class TargetConnectionInfo.
namespace Siemens.Automation.DomainServices
{
    public class TargetConnectionInfo
    {
    }
}
