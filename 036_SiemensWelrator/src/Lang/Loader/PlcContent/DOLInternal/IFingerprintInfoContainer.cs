using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The fingerprint info container, as its users call it.
    /// </summary>
    public interface IFingerprintInfoContainer
    {
        /// <summary>The fingerprints the container holds.</summary>
        IEnumerable<IFingerprintInfo> FingerprintInfos { get; set; }
    }
}
