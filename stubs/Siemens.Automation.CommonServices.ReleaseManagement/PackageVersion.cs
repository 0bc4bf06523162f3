// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.PackageVersion.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public class PackageVersion
    {
    }
}
