// Stands in for the host framework's Siemens.Automation.DomainServices class VersionConverter, as the PLC languages name it:
// a version as the engineering system shows it ("V" with major, minor and build, e.g. V17.0.2).
namespace Siemens.Automation.DomainServices
{
    public class VersionConverter
    {
        public static string ConvertToFullVersionString(System.Version version)
        {
            return "V" + (version.Build < 0 ? version.ToString(2) : version.ToString(3));
        }
    }
}
