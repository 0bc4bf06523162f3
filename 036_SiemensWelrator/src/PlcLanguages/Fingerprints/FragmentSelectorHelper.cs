using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
    /// <summary>
    /// Selects the fragments of a fingerprint kept per culture (e.g. the comments fingerprint) that belong to the given
    /// cultures (by LCID), together with the default fragment (id 0, the one data sinks record culture-free data to).
    /// </summary>
    public class FragmentSelectorHelper
    {
        /// <summary>The id of the default fragment.</summary>
        public const int DefaultFragmentId = 0;

        private readonly int[] m_CultureIds;

        public FragmentSelectorHelper(int[] cultureIds)
        {
            m_CultureIds = cultureIds ?? throw new ArgumentNullException(nameof(cultureIds));
        }

        public IEnumerable<KeyValuePair<int, byte[]>> SelectFragmentsWithDefault(IFingerprintFragments fingerprint)
        {
            return SelectFragmentsWithDefault(fingerprint, m_CultureIds);
        }

        /// <summary>The fragments of the cultures and the default one, in the fingerprint's order.</summary>
        public static IEnumerable<KeyValuePair<int, byte[]>> SelectFragmentsWithDefault(IFingerprintFragments fingerprint, int[] cultureIds)
        {
            if (fingerprint == null)
            {
                throw new ArgumentNullException(nameof(fingerprint));
            }
            if (cultureIds == null)
            {
                throw new ArgumentNullException(nameof(cultureIds));
            }
            return fingerprint.Fragments.Where(fragment => fragment.Key == DefaultFragmentId || cultureIds.Contains(fragment.Key)).ToList();
        }
    }
}
