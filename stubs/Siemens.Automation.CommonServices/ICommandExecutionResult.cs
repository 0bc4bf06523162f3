// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandExecutionResult: the executed command
// itself, with its result and the arguments it put there (e.g. the object it made).
namespace Siemens.Automation.CommonServices
{
    public interface ICommandExecutionResult : ICommand
    {
    }
}
