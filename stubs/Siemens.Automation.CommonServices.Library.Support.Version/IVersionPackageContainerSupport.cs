// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Version interface IVersionPackageContainerSupport, as the PLC languages name it.
namespace Siemens.Automation.CommonServices.Library.Support.Version
{
    public interface IVersionPackageContainerSupport
    {
    }
}
