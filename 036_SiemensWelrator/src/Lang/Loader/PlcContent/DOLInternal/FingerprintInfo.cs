using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The fingerprint info, as its users build and read it.
    /// </summary>
    public class FingerprintInfo : IFingerprintInfo
    {
        /// <summary>The id of the fingerprint (its serializable id).</summary>
        public string Id { get; set; }

        public bool IsValid { get; set; }

        public bool IsEnabled { get; set; }

        /// <summary>The fingerprint's data.</summary>
        public byte[] Data { get; set; }

        /// <summary>The fingerprint's fragments (null where it has none).</summary>
        public IEnumerable<IFingerprintFragment> Fragments { get; set; }
    }
}
