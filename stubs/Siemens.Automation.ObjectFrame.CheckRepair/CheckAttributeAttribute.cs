// Stands in for the host framework's Siemens.Automation.ObjectFrame.CheckRepair attribute CheckAttributeAttribute, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.CheckRepair
{
    public class CheckAttributeAttribute : System.Attribute
    {
    }
}
