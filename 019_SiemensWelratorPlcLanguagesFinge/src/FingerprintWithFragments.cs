namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.PlcLanguages.Fingerprints;
    using Siemens.Welrator.PlcLanguages.FingerprintService.DataSink;

    /// <summary>
    /// A specialized fingerprint version which provides an extended contract that takes fragment IDs and corresponding fragment
    /// data directly at creation time and computes a full raw data out of this.
    /// </summary>
    internal sealed class FingerprintWithFragments : FingerprintBase, IFingerprintFragments, IEquatable<FingerprintWithFragments>
    {
        private readonly IEnumerable<KeyValuePair<int, byte[]>> m_Fragments;

        /// <summary>
        /// Initializes a new instance of the <see cref="FingerprintWithFragments"/> class.
        /// </summary>
        /// <param name="fingerprintId">Identifier of the fingerprint.</param>
        /// <param name="rawData">The raw data of the fingerprint.</param>
        /// <param name="fragments">List of fragments that contribute to the overall <paramref name="rawData"/>.</param>
        /// <param name="isValid">Specifies whether the fingerprint is valid or not.</param>
        /// <param name="isEnabled">Specifies whether the fingerprint is enabled or not.</param>
        internal FingerprintWithFragments(FingerprintId fingerprintId, byte[] rawData, IEnumerable<KeyValuePair<int, byte[]>> fragments, bool isValid, bool isEnabled = true)
            : base(fingerprintId, rawData, isValid, isEnabled)
        {
            this.m_Fragments = fragments;
        }

        /// <summary>
        /// Evaluated lazily over the stored sequence, which is kept as passed in, not copied.
        /// </summary>
        IEnumerable<int> IFingerprintFragments.FragmentIds => this.m_Fragments.Select(d => d.Key);

        IEnumerable<KeyValuePair<int, byte[]>> IFingerprintFragments.Fragments => this.m_Fragments;

        byte[] IFingerprintFragments.PartialRawData(IEnumerable<KeyValuePair<int, byte[]>> fragmentsToConsume)
        {
            // An invalid fingerprint has no partial data; null then compares equal to null or
            // empty in CompareByteArrays.
            return this.IsValid
                       ? FragmentCalculus.ComputeOverallRawData(fragmentsToConsume)
                       : null;
        }

        bool IEquatable<FingerprintWithFragments>.Equals(FingerprintWithFragments other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (this.Id != other.Id)
            {
                return false;
            }

            // As in CompareFingerprints, two disabled prints are equal whatever their data.
            if (!this.IsEnabled && !other.IsEnabled)
            {
                return true;
            }

            // Unlike CompareFingerprints, two enabled invalid prints are still compared by raw
            // data here.
            return this.IsValid == other.IsValid &&
                   this.IsEnabled == other.IsEnabled &&
                   FingerprintHelper.CompareByteArrays(this.RawData, other.RawData);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // Disabled prints hash by Id only, since Equals treats two disabled prints with the
            // same id as equal whatever their data or validity; for enabled prints RawData being
            // null would throw.
            if (!this.IsEnabled)
            {
                return this.Id.GetHashCode();
            }

            return FingerprintHelper.GetByteArrayHashCode(this.RawData) ^ this.Id.GetHashCode() ^ this.IsValid.GetHashCode();
        }

        /// <summary>
        /// Determines whether the specified object is equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare with this instance.</param>
        /// <returns><b>true</b> if the fingerprint is equal to this instance.</returns>
        public override bool Equals(object obj)
        {
            if (!(obj is FingerprintWithFragments))
            {
                return false;
            }

            return ((IEquatable<FingerprintWithFragments>)this).Equals((FingerprintWithFragments)obj);
        }

        /// <summary>
        /// Determines if the two specified fingerprints are equal.
        /// </summary>
        /// <param name="fingerprint1">First fingerprint to check.</param>
        /// <param name="fingerprint2">Second fingerprint to check.</param>
        /// <returns><b>true</b> if the fingerprints are equal, otherwise <b>false</b>.</returns>
        public static bool operator ==(FingerprintWithFragments fingerprint1, FingerprintWithFragments fingerprint2)
        {
            // Two nulls are equal; a null left operand with a non-null right one is not.
            return ReferenceEquals(fingerprint1, null) ? ReferenceEquals(fingerprint2, null) : fingerprint1.Equals(fingerprint2);
        }

        /// <summary>
        /// Determines whether he two specified fingerprints are not equal.
        /// </summary>
        /// <param name="fingerprint1">First fingerprint to check.</param>
        /// <param name="fingerprint2">Second fingerprint to check.</param>
        /// <returns><b>true</b> if the fingerprints are not equal, otherwise <b>false</b>.</returns>
        public static bool operator !=(FingerprintWithFragments fingerprint1, FingerprintWithFragments fingerprint2)
        {
            return ReferenceEquals(fingerprint1, null) ? !ReferenceEquals(fingerprint2, null) : !fingerprint1.Equals(fingerprint2);
        }
    }
}
