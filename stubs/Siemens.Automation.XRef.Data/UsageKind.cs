// Stands in for the host framework's Siemens.Automation.XRef.Data class UsageKind, as the PLC languages name it.
namespace Siemens.Automation.XRef.Data
{
    public class UsageKind
    {
    }
}
