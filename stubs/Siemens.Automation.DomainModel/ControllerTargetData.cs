// Stands in for the host framework's Siemens.Automation.DomainModel.ControllerTargetData.
namespace Siemens.Automation.DomainModel
{
    public class ControllerTargetData
    {
    }
}
