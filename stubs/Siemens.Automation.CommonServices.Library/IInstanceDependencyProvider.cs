// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface
// IInstanceDependencyProvider: finds the library instances an instance depends on.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IInstanceDependencyProvider
    {
    }
}
