// Stands in for the host framework's Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.IAcpCheck.
using Siemens.Automation.CommonServices.AccessControl;
namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public interface IAcpCheck
    {
        AcpCheckResult CheckOperation(AcpOperationInfo operationInfo);
    }
}
