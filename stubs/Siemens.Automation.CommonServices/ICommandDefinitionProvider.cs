// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandDefinitionProvider.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandDefinitionProvider
    {
        ICommandDefinition GetCommandDefinition(string commandId);
    }
}
