// Stands in for the host framework's Siemens.Automation.DomainModel class ControllerEventData, as the PLC languages name it.
namespace Siemens.Automation.DomainModel
{
    public class ControllerEventData
    {
    }
}
