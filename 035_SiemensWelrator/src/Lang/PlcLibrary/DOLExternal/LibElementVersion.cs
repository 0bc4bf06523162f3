/*
 * Stores a library element version as a major and a minor byte packed into one ushort, so
 * equality, hashing and ordering all work on a single number. Values come from the constructors,
 * from Parse/TryParse on text such as "V2.5" or "2.5", or implicitly from System.Version, and
 * ToString writes the "V" form back. The zero value, which is also Empty and default, is the only
 * invalid version, because every constructor rejects major 0. It compares equal to a null object
 * or a null Version.
 */
#region Using Directives

using System;
using System.Globalization;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

#endregion

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    [PublicUse]
    public struct LibElementVersion : IEquatable<LibElementVersion>, IComparable<LibElementVersion>, IEquatable<Version>
    {
        #region Fields

        /// <summary>
        /// The high byte is the major and the low byte the minor, so V2.5 is stored as 0x0205
        /// (517).
        /// </summary>
        private readonly ushort m_Version;

        #endregion

        #region Properties

        public byte Major { get { return (byte)(m_Version >> 8); } }
        public byte Minor { get { return (byte)m_Version; } }
        public bool IsValid { get { return m_Version != 0; } }

        public static LibElementVersion Empty { get { return new LibElementVersion(); } }

        #endregion

        #region Constructor

        /// <summary>
        /// Major 0 is rejected so that only the default value packs to zero and reads as invalid.
        /// </summary>
        public LibElementVersion(byte major, byte minor)
        {
            if(major ==0)
            {
                throw new ArgumentOutOfRangeException("major");
            }
            m_Version = (ushort)((major << 8) | minor);
        }

        /// <summary>
        /// The chained byte constructor runs first on the cast values. The range checks below then
        /// reject a major outside 1..255 or a minor outside 0..255 with
        /// ArgumentOutOfRangeException.
        /// </summary>
        public LibElementVersion(int major, int minor)
            : this((byte)major, (byte)minor)
        {
            if(major <= 0 || major > 255)
            {
                throw new ArgumentOutOfRangeException("major");
            }
            if(minor < 0 || minor > 255)
            {
                throw new ArgumentOutOfRangeException("minor");
            }
        }

        #endregion

        #region Parse

        public static LibElementVersion Parse(string version)
        {
            LibElementVersion result;
            if(TryParse(version, out result))
            {
                return result;
            }
            throw new ArgumentException("Not a valid version: " + version, "version");
        }

        /// <summary>
        /// Leading 'V' characters are trimmed, then exactly two dot-separated byte parts with a
        /// nonzero major are required. "V2.5" and "2.5" both give V2.5, while "2.5.1", "0.3" and
        /// "V2.256" fail and yield Empty.
        /// </summary>
        public static bool TryParse(string version, out LibElementVersion v)
        {
            if(string.IsNullOrEmpty(version))
            {
                v = new LibElementVersion();
                return false;
            }
            byte major;
            byte minor;
            string[] numbers = version.TrimStart('V').Split('.'); // 'V' for with or without 'V',  LMSAPPS-9527
            if(numbers.Length == 2 &&
                byte.TryParse(numbers[0], out major) &&
                major != 0 &&
                byte.TryParse(numbers[1], out minor))
            {
                v = new LibElementVersion(major, minor);
                return true;
            }
            v = new LibElementVersion();
            return false;
        }

        #endregion

        #region Conversions

        /// <summary>
        /// Goes through the int constructor, so a Version with major 0 or above 255 throws. Build
        /// and Revision are dropped, so 2.5.3 becomes V2.5.
        /// </summary>
        public static implicit operator LibElementVersion(Version version)
        {
            return new LibElementVersion(version.Major, version.Minor);
        }

        /// <summary>
        /// Empty converts to Version 0.0.
        /// </summary>
        public static implicit operator Version(LibElementVersion version)
        {
            return new Version(version.Major, version.Minor);
        }

        #endregion

        #region Equality

        /// <summary>
        /// A null argument equals only the invalid value, and a Version is compared by major and
        /// minor alone.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(obj == null)
            {
                return !IsValid;
            }
            if(obj is LibElementVersion)
            {
                return Equals((LibElementVersion)obj);
            }
            var v = obj as Version;
            return v != null && Equals(v);
        }

        public override int GetHashCode()
        {
            return m_Version.GetHashCode();
        }

        public bool Equals(LibElementVersion other)
        {
            return m_Version == other.m_Version;
        }

        public static bool operator ==(LibElementVersion x, LibElementVersion y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(LibElementVersion x, LibElementVersion y)
        {
            return !(x == y);
        }

        public bool Equals(Version other)
        {
            if(other == null)
            {
                return !IsValid;
            }
            return (Major == other.Major) && (Minor == other.Minor);
        }

        public static bool operator ==(LibElementVersion x, Version y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(LibElementVersion x, Version y)
        {
            return !(x == y);
        }

        public static bool operator ==(Version x, LibElementVersion y)
        {
            return y.Equals(x);
        }

        public static bool operator !=(Version x, LibElementVersion y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Ordering follows the packed number, so the major dominates: V1.255 (511) sorts before
        /// V2.0 (512), and Empty (0) sorts first.
        /// </summary>
        public int CompareTo(LibElementVersion other)
        {
            return m_Version.CompareTo(other.m_Version);
        }

        /// <summary>
        /// Invalid versions print as an empty string, so callers can append the result
        /// unconditionally.
        /// </summary>
        public override string ToString()
        {
            return IsValid
                ? 'V' + Major.ToString(CultureInfo.InvariantCulture) + '.' + Minor.ToString(CultureInfo.InvariantCulture)
                : string.Empty;
        }

        #endregion
    }
}
