// Stands in for the host framework's Siemens.Automation.CommonServices.Library class LibraryVersion, as the PLC languages name it:
// the number of a library type's version (major, minor, subminor), read from a text like "V1.2.3" or "1.2", compared part by part.
namespace Siemens.Automation.CommonServices.Library
{
    public class LibraryVersion : System.IComparable<LibraryVersion>
    {
        public LibraryVersion()
        {
        }

        public LibraryVersion(int major, int minor, int subminor)
        {
            Major = major;
            Minor = minor;
            Subminor = subminor;
        }

        public int Major { get; }

        public int Minor { get; }

        public int Subminor { get; }

        /// <summary>The version of the text (a leading "V" allowed, the subminor number optional); false where it is none.</summary>
        public static bool TryParse(string text, out LibraryVersion version)
        {
            version = null;
            string[] parts = text?.Trim().TrimStart('V', 'v').Split('.');
            if (parts == null || parts.Length < 2 || parts.Length > 3)
            {
                return false;
            }
            int[] numbers = new int[3];
            for (int i = 0; i < parts.Length; i++)
            {
                if (!int.TryParse(parts[i], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out numbers[i]))
                {
                    return false;
                }
            }
            version = new LibraryVersion(numbers[0], numbers[1], numbers[2]);
            return true;
        }

        public int CompareTo(LibraryVersion other)
        {
            if (other == null)
                return 1;
            int result = Major.CompareTo(other.Major);
            if (result == 0)
                result = Minor.CompareTo(other.Minor);
            return result != 0 ? result : Subminor.CompareTo(other.Subminor);
        }

        public override bool Equals(object obj) => obj is LibraryVersion other && CompareTo(other) == 0;

        public override int GetHashCode() => (Major * 397 ^ Minor) * 397 ^ Subminor;

        public override string ToString() => Major + "." + Minor + "." + Subminor;
    }
}
