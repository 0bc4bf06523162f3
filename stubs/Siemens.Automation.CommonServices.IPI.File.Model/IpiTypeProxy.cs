// Stands in for the host framework's Siemens.Automation.CommonServices.IPI.File.Model class IpiTypeProxy, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.IPI.File.Model
{
    public class IpiTypeProxy
    {
    }
}
