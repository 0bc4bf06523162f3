// Stand-in for the host framework: Siemens.Automation.CommonServices.Library.Model struct VersionData, as the parts name it:
// the version of a library type's version (major.minor.build).
namespace Siemens.Automation.CommonServices.Library.Model
{
    public struct VersionData : System.IComparable<VersionData>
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

        /// <summary>Orders by major, then minor, then build number.</summary>
        public int CompareTo(VersionData other)
        {
            int result = Major.CompareTo(other.Major);
            if (result == 0)
            {
                result = Minor.CompareTo(other.Minor);
            }
            return result != 0 ? result : Build.CompareTo(other.Build);
        }

        public override string ToString()
        {
            return Major + "." + Minor + "." + Build;
        }
    }
}
