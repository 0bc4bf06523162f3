// Stands in for the host framework's Siemens.Automation.CommonServices.PersistentLogging interface ILogCreator.
namespace Siemens.Automation.CommonServices.PersistentLogging
{
    public interface ILogCreator
    {
    }
}
