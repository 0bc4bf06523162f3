// Stands in for the host framework's Siemens.Automation.DomainModel.OnlineControllerTargetData.
namespace Siemens.Automation.DomainModel
{
    public class OnlineControllerTargetData
    {
    }
}
