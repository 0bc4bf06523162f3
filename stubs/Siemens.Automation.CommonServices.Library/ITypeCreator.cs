// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface ITypeCreator, as the PLC languages name it:
// what creates a library type from an instance.
namespace Siemens.Automation.CommonServices.Library
{
    public interface ITypeCreator
    {
    }
}
