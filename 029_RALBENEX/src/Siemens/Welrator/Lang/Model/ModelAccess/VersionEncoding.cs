using System;
using System.Linq;

namespace Siemens.Welrator.Lang.Model.ModelAccess
{
    /// <summary>
    /// Some types cannot be serialized (especially <see cref="Version"/> is not serializable), hence we use a coded version
    /// bit masking. To achieve backward compatibility the <see cref="EncodeVersion"/>, <see cref="DecodeVersion"/> methods should not be changed.
    /// </summary>
    public static class VersionEncoding
    {
        /// <summary>
        /// Each field owns one 16-bit slice of the 64-bit value: Major the top 16 bits, then Minor,
        /// Build and Revision in the lowest 16 bits.
        /// </summary>
        private const long Major = unchecked((long)0xffff000000000000UL);
        private const long Minor = 0x0000ffff00000000L;
        private const long Build = 0x00000000ffff0000L;
        private const long Revision = 0x000000000000ffff;

        /// <summary>
        /// Reverses EncodeVersion by masking each slice and shifting it down. A stored
        /// 0x0001000200030004 decodes to 1.2.3.4.
        /// </summary>
        public static Version DecodeVersion(Int64 codedVersion)
        {
            // Undefined parts were stored as 0, so they come back as 0 rather than -1: an encoded
            // 1.2 decodes as 1.2.0.0.
            return new Version((Int32)((ulong)(codedVersion & Major) >> 48),
                                 (Int32)((codedVersion & Minor) >> 32),
                                 (Int32)((codedVersion & Build) >> 16),
                                 (Int32)((codedVersion & Revision)));
        }

        /// <summary>
        /// Versions are encoded as long integers, i.e. 64 bits are available to store major, minor, build and revision.
        /// By default each version number is allowed to be in range (0, 0xffff) i.e. there are 16 bits per version number available. 
        /// undefined (-1) settings are stored as 0 as well.
        /// </summary>
        /// <returns>Encoded version value.</returns>
        public static long EncodeVersion(Version decodedVersion)
        {
            // A null version is rejected rather than stored as 0, so a missing value never reads
            // back as version 0.0.0.0.
            if (decodedVersion == null)
            {
                throw new ArgumentNullException("decodedVersion");
            }

            // Major is checked without the -1 mapping because Version never reports an undefined
            // Major.
            CheckVersionNumberLimit(decodedVersion.Major, "Major");
            // Undefined parts (-1) are checked as 0 so that a two-part version such as 1.2 passes
            // the range check.
            CheckVersionNumberLimit(decodedVersion.Minor == -1 ? 0 : decodedVersion.Minor, "Minor");
            CheckVersionNumberLimit(decodedVersion.Build == -1 ? 0 : decodedVersion.Build, "Build");
            CheckVersionNumberLimit(decodedVersion.Revision == -1 ? 0 : decodedVersion.Revision, "Revision");

            // Math.Max turns -1 into 0 so an undefined part writes zeros instead of setting every
            // bit of its slice. Each value is at most 0xffff after the checks, so no slice spills
            // into its neighbour.
            return ((long)decodedVersion.Major << 48) | ((long)Math.Max(decodedVersion.Minor, 0) << 32) | ((long)Math.Max(decodedVersion.Build, 0) << 16)
                | (long)Math.Max(decodedVersion.Revision, 0);
        }

        private static void CheckVersionNumberLimit(int versionValue, string versionField)
        {
            // Only 0..65535 fits in a 16-bit slice. Larger values would overwrite the next field
            // when shifted.
            if (versionValue < 0 || versionValue > ushort.MaxValue)
            {
                throw new ArgumentException(string.Format("The {0} value must be in range ({1}, {2})", versionField, ushort.MinValue, ushort.MaxValue)
                    + string.Format(" but was {0}", versionValue));
            }
        }
    }
}
