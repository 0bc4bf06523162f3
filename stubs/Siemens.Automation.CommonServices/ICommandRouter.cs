// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandRouter: routes the commands
// named at registration to a command target at a routing level.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandRouter
    {
        void RegisterCommandTarget(CommandRoutingLevel level, ICommandTarget commandTarget, params string[] commandNames);
        void UnregisterCommandTarget(ICommandTarget commandTarget);
    }
}
