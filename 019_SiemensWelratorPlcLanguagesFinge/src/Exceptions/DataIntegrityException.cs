using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    /// <summary>
    /// Thrown where the stored fingerprint data disagree with each other (a blob missing for its stored version, an
    /// outer data version that does not match the inner one).
    /// </summary>
    [Serializable]
    public sealed class DataIntegrityException : FingerprintExceptionBase
    {
        internal DataIntegrityException(string msg, Exception innerException = null)
            : base(msg, innerException)
        { /* do nothing */ }
    }
}
