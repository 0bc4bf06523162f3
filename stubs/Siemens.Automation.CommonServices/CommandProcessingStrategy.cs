// Stand-in for the host framework: Siemens.Automation.CommonServices.CommandProcessingStrategy, how the command
// processor runs a command.
namespace Siemens.Automation.CommonServices
{
    public enum CommandProcessingStrategy
    {
        Execute,
        Synchron,
        Synchronous,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        UseNestedCommandProcessor = 3,
    }
}
