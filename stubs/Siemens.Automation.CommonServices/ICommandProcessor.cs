// Stands in for the host framework's Siemens.Automation.CommonServices.ICommandProcessor.
namespace Siemens.Automation.CommonServices
{
    public interface ICommandProcessor
    {
    }
}
