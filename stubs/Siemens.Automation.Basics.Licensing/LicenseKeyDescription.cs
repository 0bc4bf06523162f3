// Stands in for the host framework's Siemens.Automation.Basics.Licensing class LicenseKeyDescription: the licence key a grant
// met (its serial id, name and product version), as 049's licence invoker logs it.
namespace Siemens.Automation.Basics.Licensing
{
    public class LicenseKeyDescription
    {
        public string SerialId { get; set; }

        public string Name { get; set; }

        public string ProductVersion { get; set; }
    }
}
