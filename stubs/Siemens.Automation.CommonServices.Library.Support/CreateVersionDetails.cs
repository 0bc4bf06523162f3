// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support class CreateVersionDetails, as the PLC languages name it:
// the instance and version data a version-from-document handler proposes.
namespace Siemens.Automation.CommonServices.Library.Support
{
    public class CreateVersionDetails
    {
        public IInstanceObject InstanceObject { get; set; }

        public string LibraryVersionComment { get; set; }

        public LibraryVersion LibraryVersion { get; set; }
    }
}
