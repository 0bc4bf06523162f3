using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.Fingerprints.Serialization
{
    /// <summary>
    /// Which fingerprints of a container are transferred, which fragments of a fragmented one, and whether an
    /// enabled fingerprint that stays invalid is an error (as IFingerprintContainerServices and the online caches
    /// use it).
    /// </summary>
    public class FingerprintTransferConfiguration
    {
        private readonly Func<IFingerprint, bool> m_FingerprintSelector;

        private readonly Func<IFingerprintFragments, IEnumerable<KeyValuePair<int, byte[]>>> m_FragmentSelector;

        /// <summary>Every fingerprint with all its fragments; an invalid one is left out.</summary>
        public static FingerprintTransferConfiguration DefaultConfiguration { get; } = new FingerprintTransferConfiguration(fingerprint => true);

        public FingerprintTransferConfiguration(Func<IFingerprint, bool> fingerprintSelector)
            : this(fingerprintSelector, fingerprint => fingerprint.Fragments)
        {
        }

        public FingerprintTransferConfiguration(Func<IFingerprint, bool> fingerprintSelector,
            Func<IFingerprintFragments, IEnumerable<KeyValuePair<int, byte[]>>> fragmentSelector)
        {
            m_FingerprintSelector = fingerprintSelector ?? throw new ArgumentNullException(nameof(fingerprintSelector));
            m_FragmentSelector = fragmentSelector ?? throw new ArgumentNullException(nameof(fragmentSelector));
        }

        /// <summary>Every fingerprint, with the fragments the selector gives.</summary>
        public FingerprintTransferConfiguration(Func<IFingerprintFragments, IEnumerable<KeyValuePair<int, byte[]>>> fragmentSelector,
            bool throwOnInvalidFingerprints)
            : this(fingerprint => true, fragmentSelector)
        {
            ThrowOnInvalidFingerprints = throwOnInvalidFingerprints;
        }

        /// <summary>Whether an enabled fingerprint that is still invalid after computing is an error.</summary>
        public bool ThrowOnInvalidFingerprints { get; }

        public bool IsFingerprintSelected(IFingerprint fingerprint)
        {
            return m_FingerprintSelector(fingerprint);
        }

        public IEnumerable<KeyValuePair<int, byte[]>> FilterFragmentsSelected(IFingerprintFragments fingerprint)
        {
            return m_FragmentSelector(fingerprint);
        }
    }
}
