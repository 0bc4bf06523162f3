using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization
{
    /// <summary>
    /// Serialization container class for a PLC content fingerprint fragment
    /// </summary>
    public class PlcContentFingerprintFragment
    {
        /// <summary>
        /// Gets or sets the id of the fragment
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the raw binary content of the fragment
        /// </summary>
        public byte[] RawData { get; set; }
    }
}
