// Stands in for the host framework's Siemens.Automation.CommonServices.CommandResult.
namespace Siemens.Automation.CommonServices
{
    public class CommandResult
    {
    }
}
