// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IPackageContainerService.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IPackageContainerService
    {
        object GetPackageContainer(string packageName, PackageVersion version);
        bool PackageContainerExists(string packageName);
    }
}
