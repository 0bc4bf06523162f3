/*
 * Defines a sealed, serializable exception for fingerprint serialization failures, which only code
 * inside this assembly can construct.
 */
namespace Siemens.Welrator.PlcLanguages.FingerprintService.Serialization
{
    using System;

    [Serializable]
    public sealed class FingerprintSerializationException : FingerprintExceptionBase
    {
        #region Construction
        /// <summary>
        /// Chains to the two-argument constructor, passing null as the inner exception.
        /// </summary>
        internal FingerprintSerializationException(string message) : this(message, null)
        {

        }

        internal FingerprintSerializationException(string message, Exception innerException) : base(message, innerException)
        {

        }
        #endregion
    }
}
