// Stands in for the host framework's Siemens.Automation.Basics.DlcVersion: the version of a DLC or an
// object type, four parts, -1 where a part is left open.
namespace Siemens.Automation.Basics
{
    public class DlcVersion
    {
        public DlcVersion() : this(-1, -1, -1, -1) { }

        /// <summary>The version of three parts, the revision left open.</summary>
        public DlcVersion(int major, int minor, int build) : this(major, minor, build, -1) { }

        public DlcVersion(int major, int minor, int build, int revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        public int Major { get; }
        public int Minor { get; }
        public int Build { get; }
        public int Revision { get; }

        public override string ToString() => $"{Major}.{Minor}.{Build}.{Revision}";

        /// <summary>The version of a System.Version; the parts it leaves open (-1) stay open.</summary>
        public static implicit operator DlcVersion(System.Version version) => version == null ? null : new DlcVersion(version.Major, version.Minor, version.Build, version.Revision);
    }
}
