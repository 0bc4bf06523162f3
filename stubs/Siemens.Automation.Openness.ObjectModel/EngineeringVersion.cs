// Stands in for the host framework's Siemens.Automation.Openness.ObjectModel class EngineeringVersion, as the PLC languages name it.
namespace Siemens.Automation.Openness.ObjectModel
{
    public class EngineeringVersion
    {
    }
}
