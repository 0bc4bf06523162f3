/*
 * Caches the input-channel, output-channel and module driver signature dictionaries, together with
 * the safety system version they were collected for. Callers ask NeedsCollection before using the
 * dictionaries. If it returns true, they refill the dictionaries and record the version with
 * SetSafetySystemVersion, so that later calls with the same version skip collection.
 */
using System.Collections.Generic;
using ChannelCompositeKey = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess.ChannelCompositeKey;
using ChannelSignatures = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess.ChannelSignatures;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.LibAccess {
    internal class DriverBlocksBSignatureRepositoryStore {
        public IDictionary<ChannelCompositeKey, ChannelSignatures> InputChannelDriverSignatures{ get; set; }

        public IDictionary<ChannelCompositeKey, ChannelSignatures> OutputChannelDriverSignatures{ get; set; }

        public IDictionary<ModuleCompositeKey, int> ModuleDriverSignatures { get; set; }
        
        private string m_CollectedForSafetySystemVersion = string.Empty;

        /// <summary>
        /// Only InputChannelDriverSignatures is tested, so the output and module dictionaries may
        /// still be null while data counts as collected.
        /// </summary>
        private bool IsDataCollected{
            get { return InputChannelDriverSignatures != null; }
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive.
        /// </summary>
        private bool IsForCollectedSafetySystemVersion(string version) {
            return version == m_CollectedForSafetySystemVersion;
        }

        public void SetSafetySystemVersion(string version) {
            m_CollectedForSafetySystemVersion = version;
        }

        /// <summary>
        /// For example, after collecting for version "V2.0", asking with "V2.0" returns false, but
        /// asking with "V2.1", or asking before the input dictionary is set, returns true.
        /// </summary>
        public bool NeedsCollection(string version) {
            return !IsDataCollected || !IsForCollectedSafetySystemVersion(version);
        }
    }
}
