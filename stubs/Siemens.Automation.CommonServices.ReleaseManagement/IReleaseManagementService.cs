// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IReleaseManagementService.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IReleaseManagementService
    {
        void UpdateProductVersions(System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> coreObjects);
    }
}
