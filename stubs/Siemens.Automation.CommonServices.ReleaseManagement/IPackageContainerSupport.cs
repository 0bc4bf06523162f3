// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IPackageContainerSupport:
// the package containers attached to an object.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IPackageContainerSupport : System.Collections.Generic.IEnumerable<IPackageContainer>
    {
        void Add(IPackageContainer packageContainer);
        void Remove(IPackageContainer packageContainer);
    }
}
