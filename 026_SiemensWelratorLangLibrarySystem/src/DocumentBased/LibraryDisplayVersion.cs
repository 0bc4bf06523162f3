/*
 * Parses and represents a two-part version such as "V1.2", with value equality. TryParse checks
 * the text against a regex and converts both numbers, and can accept a missing "V" prefix when
 * ParsingFlags.LeadingVOptional is set. Parse wraps TryParse and throws on failure. Equality,
 * hashing and both operators compare only Major and Minor.
 */
using System;
using System.Text.RegularExpressions;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.DocumentBased
{
    internal class LibraryDisplayVersion : IEquatable<LibraryDisplayVersion>
    {
        /// <summary>
        /// Group 1 captures the optional "V". Groups 2 and 3 reject leading zeros, so "V1.02" fails
        /// while "V0.0" passes.
        /// </summary>
        private static readonly Regex s_VersionRegex = new Regex(@"^(V?)(0|[1-9][0-9]*)\.(0|[1-9][0-9]*)$", RegexOptions.Compiled);

        internal int Major { get; }
        internal int Minor { get; }

        internal LibraryDisplayVersion(int major, int minor)
        {
            this.Major = major;
            this.Minor = minor;
        }

        internal static bool TryParse(string version, ParsingFlags flags, out LibraryDisplayVersion libraryVersion)
        {
            libraryVersion = null;
            if (version == null)
            {
                return false;
            }

            Match match = LibraryDisplayVersion.s_VersionRegex.Match(version);
            if (!match.Success)
            {
                return false;
            }

            // Without LeadingVOptional, "1.2" matches the regex but is rejected here because group
            // 1 is empty.
            if (!flags.HasFlag(ParsingFlags.LeadingVOptional) && match.Groups[1].Length == 0)
            {
                return false;
            }
            // The regex allows digit runs of any length, so conversion can still overflow:
            // "V99999999999.0" returns false.
            if (!int.TryParse(match.Groups[2].Value, out int major))
            {
                return false;
            }
            if (!int.TryParse(match.Groups[3].Value, out int minor))
            {
                return false;
            }

            libraryVersion = new LibraryDisplayVersion(major, minor);
            return true;
        }

        /// <summary>
        /// The default flags require the leading "V".
        /// </summary>
        internal static bool TryParse(string version, out LibraryDisplayVersion libraryVersion)
        {
            return LibraryDisplayVersion.TryParse(version, ParsingFlags.None, out libraryVersion);
        }

        internal static LibraryDisplayVersion Parse(string version, ParsingFlags flags)
        {
            if (LibraryDisplayVersion.TryParse(version, flags, out LibraryDisplayVersion libVersion))
            {
                return libVersion;
            }
            // Null input also ends here, because TryParse returns false for null.
            throw new ArgumentException("The version string cannot be parsed.", "version");
        }

        internal static LibraryDisplayVersion Parse(string version)
        {
            return LibraryDisplayVersion.Parse(version, ParsingFlags.None);
        }

        public override string ToString()
        {
            // The prefix is always written, so Parse("1.2", LeadingVOptional).ToString() gives
            // "V1.2".
            return "V" + this.Major + "." + this.Minor;
        }

        public bool Equals(LibraryDisplayVersion other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return (this.Major == other.Major) && (this.Minor == other.Minor);
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requiring the exact same runtime type keeps equality symmetric when a subclass is
            // compared.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((LibraryDisplayVersion)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Scaling Major separates swapped pairs: (1,2) gives 397^2=399 and (2,1) gives
                // 794^1=795. Unchecked lets large values wrap instead of throwing.
                return (this.Major * 397) ^ this.Minor;
            }
        }

        public static bool operator ==(LibraryDisplayVersion left, LibraryDisplayVersion right)
        {
            // object.Equals treats two nulls as equal and one null as unequal; otherwise it calls
            // the Equals override.
            return object.Equals(left, right);
        }

        public static bool operator !=(LibraryDisplayVersion left, LibraryDisplayVersion right)
        {
            return !object.Equals(left, right);
        }
    }
}
