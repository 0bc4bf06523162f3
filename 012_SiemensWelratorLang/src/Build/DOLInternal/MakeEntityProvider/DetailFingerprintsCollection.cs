namespace Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The detail fingerprints collection, as its users build and read it: one fingerprint a named detail of an
    /// entity; the aggregated fingerprint joins their hashes in the order of the detail names.
    /// </summary>
    public class DetailFingerprintsCollection
    {
        private readonly SortedDictionary<string, MakeFingerprint> m_Fingerprints = new SortedDictionary<string, MakeFingerprint>();

        public void Add(string name, MakeFingerprint fingerprint)
        {
            m_Fingerprints.Add(name, fingerprint);
        }

        public MakeFingerprint GetAggregatedFingerprint()
        {
            return new MakeFingerprint(m_Fingerprints.Values.SelectMany(fingerprint => fingerprint.Hash).ToArray());
        }
    }
}
