// Stands in for the host framework's Siemens.Automation.XRef.Data class XRefObjectType, as the PLC languages name it.
namespace Siemens.Automation.XRef.Data
{
    public class XRefObjectType
    {
    }
}
