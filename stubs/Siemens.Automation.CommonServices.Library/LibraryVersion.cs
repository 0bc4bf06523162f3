// Stands in for the host framework's Siemens.Automation.CommonServices.Library class LibraryVersion, as the PLC languages name it:
// the number of a library type's version (major.minor.build), compared part by part.
namespace Siemens.Automation.CommonServices.Library
{
    public class LibraryVersion : System.IComparable<LibraryVersion>
    {
        public LibraryVersion(int major, int minor, int build)
        {
            Major = major;
            Minor = minor;
            Build = build;
        }

        public int Major { get; }

        public int Minor { get; }

        public int Build { get; }

        public int CompareTo(LibraryVersion other)
        {
            if (other == null)
                return 1;
            int result = Major.CompareTo(other.Major);
            if (result == 0)
                result = Minor.CompareTo(other.Minor);
            return result != 0 ? result : Build.CompareTo(other.Build);
        }

        public override bool Equals(object obj) => obj is LibraryVersion other && CompareTo(other) == 0;

        public override int GetHashCode() => (Major * 397 ^ Minor) * 397 ^ Build;

        public override string ToString() => Major + "." + Minor + "." + Build;
    }
}
