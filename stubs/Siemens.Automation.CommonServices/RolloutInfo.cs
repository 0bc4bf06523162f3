// Stands in for the host framework's Siemens.Automation.CommonServices.RolloutInfo.
namespace Siemens.Automation.CommonServices
{
    public class RolloutInfo
    {
    }
}
