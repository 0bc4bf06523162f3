// Stand-in for the host framework: Siemens.Automation.CommonServices.Library.Model struct VersionData, as the parts name it:
// the version of a library type's version (major.minor.build).
namespace Siemens.Automation.CommonServices.Library.Model
{
    public struct VersionData
    {
        public VersionData(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        public int Major { get; }

        public int Minor { get; }

        public int Build { get; }

        public override string ToString()
        {
            return Major + "." + Minor + "." + Build;
        }
    }
}
