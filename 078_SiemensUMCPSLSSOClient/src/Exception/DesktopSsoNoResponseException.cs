/*
 * Defines the exception that ReadResponseFromPipeAsync throws, with ErrorCode.NoResponse as its
 * message, when a pipe read does not finish within the read timeout.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    [Serializable]
    internal class DesktopSsoNoResponseException : System.Exception
    {
        internal DesktopSsoNoResponseException()
        {
        }

        internal DesktopSsoNoResponseException(string message)
            : base(message)
        {
        }

        internal DesktopSsoNoResponseException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores only the base fields; the error code exists only as the message text.
        /// </summary>
        protected DesktopSsoNoResponseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
