/*
 * Represents a storage format version as a fixed string, where the only defined version is also
 * the current one. Comparison with another version or a raw string ignores case under the
 * invariant culture, and ThrowIfNotEqual uses it to reject unknown versions with a
 * VatServiceException.
 */
using System;

using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
    internal class StorageVersion : IEquatable<StorageVersion>, IEquatable<string>
    {
        private readonly string m_version;

        internal static readonly StorageVersion V14_0 = new StorageVersion("14.0");

        /// <summary>
        /// Points to the same instance as V14_0.
        /// </summary>
        internal static readonly StorageVersion Current = V14_0;

        /// <summary>
        /// Private, so the static fields are the only instances.
        /// </summary>
        private StorageVersion(string version)
        {
            m_version = version;
        }

        public override string ToString()
        {
            return m_version;
        }

        private bool IsSameVersion(string otherVersion)
        {
            return String.Equals(m_version, otherVersion, StringComparison.InvariantCultureIgnoreCase);
        }

        public void ThrowIfNotEqual(string version)
        {
            // A missing version counts as 14.0, so V14_0 accepts null or "", while "15.0" throws.
            if (String.IsNullOrEmpty(version))
                version = V14_0.ToString();
            if (!IsSameVersion(version))
                throw new VatServiceException("Unknown storage version : " + version);
        }

        public override int GetHashCode()
        {
            return m_version.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Any object that is not a StorageVersion becomes null here, so it returns false.
            return Equals(obj as StorageVersion);
        }

        public bool Equals(StorageVersion other)
        {
            if (other == null)
                return false;
            return IsSameVersion(other.m_version);
        }

        public bool Equals(string version)
        {
            return IsSameVersion(version);
        }
    }
}
