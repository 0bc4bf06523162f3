// Stands in for the host framework's Siemens.Automation.OMSPlus.Managed class Value, as the PLC languages name it.
namespace Siemens.Automation.OMSPlus.Managed
{
    public class Value
    {
    }
}
