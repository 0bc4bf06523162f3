// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IReleaseManagementService
    {
    }
}
