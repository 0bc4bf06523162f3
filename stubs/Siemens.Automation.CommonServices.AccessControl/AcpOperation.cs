// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpOperation.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpOperation
    {
    }
}
