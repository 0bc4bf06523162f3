/*
 * Defines a serializable exception hierarchy: an abstract base and two sealed subclasses, one for
 * configuration errors and one general, each built from a message and an optional inner exception.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.FingerprintService
{
    /// <summary>
    /// Basis-Exception für FingerPrint
    /// </summary>
    [Serializable]
    public abstract class FingerprintExceptionBase : Exception
    {
        /// <summary>
        /// Both arguments go straight to Exception; the base requires the inner exception argument,
        /// which the subclasses default to null.
        /// </summary>
        internal FingerprintExceptionBase(string msg, Exception innerException)
            : base(msg, innerException)
        { /* do nothing */ }
    }
    [Serializable]
    public sealed class FingerprintConfigurationException : FingerprintExceptionBase
    {
        internal FingerprintConfigurationException(string msg, Exception innerException = null)
            : base(msg, innerException)
        { /* do nothing */ }
    }
    [Serializable]
    public sealed class FingerprintException : FingerprintExceptionBase
    {
        internal FingerprintException(string msg, Exception innerException = null)
            : base(msg, innerException)
        { /* do nothing */ }
    }
}
