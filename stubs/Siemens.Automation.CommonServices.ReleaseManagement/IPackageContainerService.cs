// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IPackageContainerService.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IPackageContainerService
    {
    }
}
