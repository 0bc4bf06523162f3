/*
 * Holds the mutable per-fingerprint record that the container stores, clones for dynamic
 * computations and turns into immutable IFingerprint objects. A new record starts enabled and
 * invalid with no raw data or fragments. Whether fragments were ever set, as opposed to being
 * empty, decides whether a snapshot carries fragments.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    #region using directives

    using System;
    using System.Collections.Generic;
    using Fingerprints;
    using System.Linq;

    #endregion using directives

    internal class FingerprintData : ICloneable
    {
        #region private fields
        /// <summary>
        /// Null means "no fragments"; an empty but non-null list still counts as having fragments.
        /// </summary>
        private IEnumerable<KeyValuePair<int, byte[]>> m_Fragments;
        #endregion private fields

        #region properties

        internal FingerprintId Id { get; }

        internal byte[] RawData { get; set; }

        internal ValidityState ValidState { get; set; }

        internal long DataVersion { get; set; }

        internal bool IsEnabled { get; set; }

        internal string ProductVersion { get; set; }

        internal string ProviderVersion { get; set; }

        internal bool HasFragments => (m_Fragments != null);

        internal IEnumerable<KeyValuePair<int, byte[]>> Fragments
        {
            // Readers get an empty sequence rather than null, so use HasFragments to tell "not
            // set" from "empty".
            get => m_Fragments ?? Enumerable.Empty<KeyValuePair<int, byte[]>>();
            set
            {
                m_Fragments = value;
            }
        }

        #endregion properties

        #region methods

        public static FingerprintData CreateInstanceFrom(IFingerprint fingerprint)
        {
            // Raw data is kept only when the fingerprint is both enabled and valid. Data version,
            // product and provider versions and fragments are not copied, so they stay at 0 and
            // null.
            return new FingerprintData(fingerprint.Id)
            {
                IsEnabled = fingerprint.IsEnabled,
                ValidState = (fingerprint.IsValid) ? ValidityState.Valid : ValidityState.Invalid,
                RawData = (fingerprint.IsEnabled && fingerprint.IsValid) ? fingerprint.RawData : null
            };
        }

        public FingerprintData(FingerprintId id, string productVersion = null, string providerVersion = null)
        {
            this.Id = id;
            this.IsEnabled = true; // default is enabled
            this.ValidState = ValidityState.Invalid; // default is invalid
            this.ProductVersion = productVersion;
            this.ProviderVersion = providerVersion;
        }

        /// <summary>
        /// A deep copy: byte arrays are cloned so that changes to the copy cannot reach the
        /// original. A null fragment list stays null, so the copy reports HasFragments only when
        /// the original does.
        /// </summary>
        public object Clone()
        {
            // The copied list is always built but kept only when the original has fragments.
            var clonedFragments = new List<KeyValuePair<int, byte[]>>();
            foreach (var keyValuePair in this.Fragments)
            {
                clonedFragments.Add(new KeyValuePair<int, byte[]>(keyValuePair.Key, FingerprintHelper.CloneByteArray(keyValuePair.Value)));
            }

            return new FingerprintData(id: this.Id)
            {
                DataVersion = this.DataVersion,
                Fragments = this.HasFragments ? clonedFragments : null,
                IsEnabled = this.IsEnabled,
                RawData = FingerprintHelper.CloneByteArray(this.RawData),
                ValidState = this.ValidState,
                ProductVersion = this.ProductVersion,
                ProviderVersion = this.ProviderVersion
            };
        }

        internal static IFingerprint FingerprintFromFingerprintData(FingerprintData fingerprintData, bool isReadOnlyContainer)
        {
            bool isValid = fingerprintData.ValidState == ValidityState.Valid;
            bool isEnabled = fingerprintData.IsEnabled;

            // Example: in a read-only container an enabled record with null RawData is reported as
            // disabled, because it cannot be computed there.
            if(isEnabled && isReadOnlyContainer && fingerprintData.RawData == null)
            {
                isEnabled = false;
            }

            // The fragment-carrying type is used only for a record that is valid, enabled and has
            // fragments; every other record becomes a plain Fingerprint.
            if (!(isValid && isEnabled && fingerprintData.HasFragments))
            {
                return new Fingerprint(fingerprintData.Id, fingerprintData.RawData, isValid, isEnabled);
            }

            return new FingerprintWithFragments(fingerprintData.Id, fingerprintData.RawData, fingerprintData.Fragments, isValid, isEnabled);
        }
        #endregion methods
    }
}
