// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpRootObject.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpRootObject
    {
    }
}
