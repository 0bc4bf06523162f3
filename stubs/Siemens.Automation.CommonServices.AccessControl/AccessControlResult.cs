// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl class AccessControlResult, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AccessControlResult
    {
    }
}
