/*
 * Defines the exception that Logout and GetCurrentUser throw, with ErrorCode.NoSession as its
 * message, when the server's result is NoSession.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    [Serializable]
    internal class DesktopSsoNoSessionException : System.Exception
    {
        internal DesktopSsoNoSessionException()
        {
        }

        internal DesktopSsoNoSessionException(string message)
            : base(message)
        {
        }

        internal DesktopSsoNoSessionException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores only the base fields, so the error code survives only as the message text.
        /// </summary>
        protected DesktopSsoNoSessionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
