using System.Collections.Generic;
using System.Xml.Serialization;

namespace Siemens.Welrator.Lang.Infrastructure.Fingerprints.DOLInternal.Serialization
{
    /// <summary>
    /// Serialization container class for an PLC content fingerprint
    /// </summary>
    public class PlcContentFingerprintInfo
    {
        /// <summary>
        /// Gets or sets the id of the fingerprint
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the fingerprint computation is enabled
        /// </summary>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the fingerprint is valid
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the raw fingerprint data
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Gets or sets the fingerprint fragments
        /// </summary>
        public IEnumerable<PlcContentFingerprintFragment> Fragments { get; set; }
    }
}
