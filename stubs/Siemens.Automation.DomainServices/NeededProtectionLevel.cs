// Stands in for the host framework's Siemens.Automation.DomainServices class NeededProtectionLevel, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public class NeededProtectionLevel
    {
    }
}
