/*
 * A three-part version with value equality, parsed from and written as dotted text.
 */
using System;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
    /// <summary>
    /// The version of a system library (major.minor.patch), as its display version gives it.
    /// </summary>
    public sealed class LibraryVersion : IEquatable<LibraryVersion>
    {
        public LibraryVersion(int major, int minor, int patch)
        {
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        public int Major { get; }

        public int Minor { get; }

        public int Patch { get; }

        public static LibraryVersion Parse(string text)
        {
            if (text == null)
            {
                throw new ArgumentNullException(nameof(text));
            }
            // "1.2.3" gives 1, 2 and 3. "1.2" throws FormatException, and so does a part that is
            // not an integer, such as "1.x.3", through int.Parse.
            string[] parts = text.Split('.');
            if (parts.Length != 3)
            {
                throw new FormatException("A library version has three parts: " + text);
            }
            return new LibraryVersion(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
        }

        /// <summary>As <see cref="Parse"/>; false for null or a text that is no three-part version.</summary>
        public static bool TryParse(string text, out LibraryVersion version)
        {
            version = null;
            // A null text gives null parts, so the result is false rather than an exception.
            string[] parts = text?.Split('.');
            if (parts == null || parts.Length != 3
                || !int.TryParse(parts[0], out int major) || !int.TryParse(parts[1], out int minor) || !int.TryParse(parts[2], out int patch))
            {
                return false;
            }
            version = new LibraryVersion(major, minor, patch);
            return true;
        }

        public bool Equals(LibraryVersion other)
        {
            return other != null && other.Major == Major && other.Minor == Minor && other.Patch == Patch;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LibraryVersion);
        }

        public override int GetHashCode()
        {
            // Major*397 is computed before the XOR. For 1.2.3: (397 ^ 2) = 399, 399 * 397 =
            // 158403, and 158403 ^ 3 = 158400.
            return (Major * 397 ^ Minor) * 397 ^ Patch;
        }

        public override string ToString()
        {
            // The output has the three-part form that Parse reads back.
            return Major + "." + Minor + "." + Patch;
        }
    }
}
