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
    }
}
