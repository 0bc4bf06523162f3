// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandExecutionResult.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandExecutionResult
    {
        CommandResult CommandResult { get; }
    }
}
