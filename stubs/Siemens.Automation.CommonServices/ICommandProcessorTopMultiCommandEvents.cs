// Stands in for the host framework's Siemens.Automation.CommonServices interface ICommandProcessorTopMultiCommandEvents, as the PLC languages name it:
// a command processor that tells when a command, and when a top multi-command, was executed.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandProcessorTopMultiCommandEvents : ICommandProcessor
    {
        event CommandCancelEventHandler Executed;

        event CommandCancelEventHandler TopMulticommandExecuted;
    }
}
