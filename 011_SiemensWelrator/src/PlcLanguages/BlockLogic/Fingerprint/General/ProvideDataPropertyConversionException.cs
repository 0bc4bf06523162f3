/*
 * Declares a sealed, serializable internal exception that carries a message and the exception that
 * caused it.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.General
{
    [Serializable]
    internal sealed class ProvideDataPropertyConversionException : Exception
    {
        /// <summary>
        /// This is the only constructor; it passes both arguments unchanged to the base Exception
        /// constructor.
        /// </summary>
        public ProvideDataPropertyConversionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
