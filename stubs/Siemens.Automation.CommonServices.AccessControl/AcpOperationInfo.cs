// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.AcpOperationInfo.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public class AcpOperationInfo
    {
    }
}
