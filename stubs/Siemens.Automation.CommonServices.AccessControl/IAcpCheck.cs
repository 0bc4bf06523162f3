// Stands in for the host framework's Siemens.Automation.CommonServices.AccessControl.IAcpCheck.
namespace Siemens.Automation.CommonServices.AccessControl
{
    public interface IAcpCheck
    {
        AcpCheckResult CheckOperation(AcpOperationInfo operationInfo);
    }
}
