// Stands in for the host framework's Siemens.Automation.CommonServices.Library interface IVersionCreator, as the PLC languages name it:
// what creates a version of a library type.
namespace Siemens.Automation.CommonServices.Library
{
    public interface IVersionCreator
    {
    }
}
