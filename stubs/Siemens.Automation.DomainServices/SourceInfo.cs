// Stands in for the host framework's Siemens.Automation.DomainServices class SourceInfo, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public class SourceInfo
    {
    }
}
