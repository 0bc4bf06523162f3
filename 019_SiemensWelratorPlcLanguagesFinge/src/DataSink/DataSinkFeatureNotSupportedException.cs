using System;
using Siemens.Welrator.PlcLanguages.FingerprintService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    /// <remarks>
    /// Please see the comments of the data-sink in order to find out whether a particular data-sink supports a certain feature (e.g. partial computations) or not.
    /// </remarks>
    [Serializable]
    internal sealed class DataSinkFeatureNotSupportedException : Exceptions.FingerprintException
    {
        public DataSinkFeatureNotSupportedException(String message)
            : base(message)
        {
        }
        /// <summary>
        /// When the fingerprint id is the default value, the prefix is left out and the message is
        /// passed through unchanged; otherwise the configuration name is placed in front of it.
        /// </summary>
        public DataSinkFeatureNotSupportedException(String message, Fingerprints.FingerprintId fingerprint)
            : base((fingerprint != default(Fingerprints.FingerprintId) ? "FingerprintId: " + fingerprint.ConfigurationName + " - " : "") + message)
        {
        }
    }
}
