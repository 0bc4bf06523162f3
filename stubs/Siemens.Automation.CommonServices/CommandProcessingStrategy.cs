// Stand-in for the host framework: Siemens.Automation.CommonServices.CommandProcessingStrategy, how the command
// processor runs a command.
namespace Siemens.Automation.CommonServices
{
    public enum CommandProcessingStrategy
    {
        Execute,
        Synchron,
        Synchronous,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Sync = 3,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        UseNestedCommandProcessor = 4,
    }
}
