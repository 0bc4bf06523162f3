// Stands in for the host framework's Siemens.Automation.CommonServices.ReleaseManagement.PackageVersion.
namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    public class PackageVersion
    {
        public PackageVersion(string version) { Version = System.Version.Parse(version); }
        public System.Version Version { get; }
    }
}
