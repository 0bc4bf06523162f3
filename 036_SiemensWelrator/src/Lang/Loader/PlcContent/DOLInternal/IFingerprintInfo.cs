using System.Collections.Generic;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The fingerprint info, as its users call it.
    /// </summary>
    public interface IFingerprintInfo
    {
        /// <summary>The id of the fingerprint (its serializable id).</summary>
        string Id { get; set; }

        bool IsValid { get; set; }

        bool IsEnabled { get; set; }

        /// <summary>The fingerprint's data.</summary>
        byte[] Data { get; set; }

        /// <summary>The fingerprint's fragments (null where it has none).</summary>
        IEnumerable<IFingerprintFragment> Fragments { get; set; }
    }
}
