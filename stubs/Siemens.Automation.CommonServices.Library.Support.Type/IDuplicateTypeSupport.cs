// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Type interface IDuplicateTypeSupport, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Type
{
    public interface IDuplicateTypeSupport
    {
    }
}
