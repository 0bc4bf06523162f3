// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.IPackageContainerSupport.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public interface IPackageContainerSupport
    {
        void Add(object packageContainer);
    }
}
