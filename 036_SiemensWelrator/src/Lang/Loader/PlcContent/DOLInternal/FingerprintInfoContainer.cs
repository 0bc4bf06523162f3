using System.Collections.Generic;

namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The fingerprints of one PLC content object (a document, a tag table); none where they are not known.
    /// </summary>
    public class FingerprintInfoContainer : IFingerprintInfoContainer
    {
        public IEnumerable<IFingerprintInfo> FingerprintInfos { get; set; }
    }
}
