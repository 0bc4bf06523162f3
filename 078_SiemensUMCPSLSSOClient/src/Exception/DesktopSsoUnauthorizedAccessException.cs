/*
 * Defines a plain serializable exception for denied access to the desktop SSO connection, with
 * internal constructors and no state beyond System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    [Serializable]
    internal class DesktopSsoUnauthorizedAccessException : System.Exception
    {
        internal DesktopSsoUnauthorizedAccessException()
        {
        }

        internal DesktopSsoUnauthorizedAccessException(string message)
            : base(message)
        {
        }

        internal DesktopSsoUnauthorizedAccessException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores only the base fields from the serialized data.
        /// </summary>
        protected DesktopSsoUnauthorizedAccessException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
