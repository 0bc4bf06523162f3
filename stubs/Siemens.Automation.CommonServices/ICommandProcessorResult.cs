// Stand-in for the host framework: Siemens.Automation.CommonServices.ICommandProcessorResult, what the command
// processor gives back for a command it ran: the command, with its result.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandProcessorResult : ICommand
    {
    }
}
