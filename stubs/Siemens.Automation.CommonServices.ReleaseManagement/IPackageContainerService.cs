// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IPackageContainerService:
// the package containers the installed products define, by name and version.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IPackageContainerService
    {
        IPackageContainer GetPackageContainer(string packageName, PackageVersion version);
        bool PackageContainerExists(string packageName);
        bool PackageContainerExists(string packageName, PackageVersion version);

        /// <summary>Every package container the installed products define.</summary>
        System.Collections.Generic.IEnumerable<IPackageContainer> GetPackageContainers();
    }
}
