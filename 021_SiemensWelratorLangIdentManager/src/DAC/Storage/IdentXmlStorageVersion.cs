/*
 * Represents the supported storage versions of the ident XML payload as value objects. Four fixed
 * versions are kept in a lookup list and exposed as shared instances, with V19 as Latest.
 * GetInstance builds an instance from any other Version and rejects values outside the list.
 * Equality and hashing go by the wrapped Version value, so an instance from GetInstance equals the
 * matching shared instance even though it is a separate object. The nested comparer gives the same
 * value semantics over the interface type.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    internal class IdentXmlStorageVersion : IIdentXmlStorageVersion, IEquatable<IdentXmlStorageVersion>
    {
        private readonly Version m_Version;

        private static readonly Version s_IdentXmlStorageVersionV14 = Version.Parse("14.0.0.1");
        private static readonly Version s_IdentXmlStorageVersionV15 = Version.Parse("15.0.0.0");
        private static readonly Version s_IdentXmlStorageVersionV18 = Version.Parse("18.0.0.0");
        private static readonly Version s_IdentXmlStorageVersionV19 = Version.Parse("19.0.0.0");

        private static readonly List<Version> s_SupportedVersions = new List<Version>
        {
            s_IdentXmlStorageVersionV14, s_IdentXmlStorageVersionV15, s_IdentXmlStorageVersionV18,
            s_IdentXmlStorageVersionV19
        };

        internal static readonly IIdentXmlStorageVersion V14 = new IdentXmlStorageVersion(s_IdentXmlStorageVersionV14);

        internal static readonly IIdentXmlStorageVersion V15 = new IdentXmlStorageVersion(s_IdentXmlStorageVersionV15);
        internal static readonly IIdentXmlStorageVersion V18 = new IdentXmlStorageVersion(s_IdentXmlStorageVersionV18);
        internal static readonly IIdentXmlStorageVersion V19 = new IdentXmlStorageVersion(s_IdentXmlStorageVersionV19);

        internal static IIdentXmlStorageVersion Latest => V19;

        /// <summary>
        /// Private, so instances come only from the static fields or from GetInstance after its
        /// list check.
        /// </summary>
        private IdentXmlStorageVersion(Version version)
        {
            m_Version = version;
        }

        internal static IIdentXmlStorageVersion GetInstance(Version version)
        {
            if (!s_SupportedVersions.Contains(version))
            {
                throw new
                    IdentStorageManagerException($"IdentXmlStorage version {version} is not supported.");
            }

            // Each call returns a new wrapper rather than the matching static field, so callers
            // must compare with Equals or the comparer, not by reference.
            return new IdentXmlStorageVersion(version);
        }

        public Version StorageVersion => m_Version;

        public bool Equals(IdentXmlStorageVersion other)
        {
            // A null other makes the argument null, and Version.Equals(null) returns false.
            return StorageVersion.Equals(other?.StorageVersion);
        }

        public override bool Equals(object obj)
        {
            // As the usual Equals contract requires, a null argument returns false.
            if (obj == null)
            {
                return false;
            }

            var storageVersion = obj as IdentXmlStorageVersion;
            return storageVersion != null && Equals(storageVersion);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = StorageVersion.Major;
                hashCode = (hashCode * 397) ^ StorageVersion.MajorRevision;
                hashCode = (hashCode * 397) ^ StorageVersion.Minor;
                hashCode = (hashCode * 397) ^ StorageVersion.MinorRevision;
                return hashCode;
            }
        }

        internal sealed class IdentXmlStorageVersionEqualityComparer : IEqualityComparer<IIdentXmlStorageVersion>
        {
            public static IdentXmlStorageVersionEqualityComparer Instance { get; } =
                new IdentXmlStorageVersionEqualityComparer();

            public bool Equals(IIdentXmlStorageVersion x, IIdentXmlStorageVersion y)
            {
                // Uses Version's == operator. Two null arguments, or two null versions, compare as
                // equal, while exactly one null compares as unequal.
                return x?.StorageVersion == y?.StorageVersion;
            }


            /// <summary>
            /// Mirrors the instance GetHashCode, so a set keyed by this comparer agrees with
            /// IdentXmlStorageVersion hashing for the same version.
            /// </summary>
            public int GetHashCode(IIdentXmlStorageVersion obj)
            {
                if (obj == null)
                {
                    throw new ArgumentNullException(nameof(obj));
                }

                unchecked
                {
                    var version = obj.StorageVersion;
                    int hashCode = version.Major;
                    hashCode = (hashCode * 397) ^ version.MajorRevision;
                    hashCode = (hashCode * 397) ^ version.Minor;
                    hashCode = (hashCode * 397) ^ version.MinorRevision;
                    return hashCode;
                }
            }
        }
    }
}
