// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel attribute IAttribute, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel
{
    public class IAttribute : System.Attribute
    {
    }
}
