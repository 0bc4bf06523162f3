/*
 * Defines a plain serializable exception for a connection that timed out, with the three usual
 * constructors and the deserializing one.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    [Serializable]
    internal class DesktopSsoConnectionTimedOutException : System.Exception
    {
        internal DesktopSsoConnectionTimedOutException()
        {
        }

        internal DesktopSsoConnectionTimedOutException(string message)
            : base(message)
        {
        }

        internal DesktopSsoConnectionTimedOutException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Only the base fields are restored, since this type adds no state of its own.
        /// </summary>
        protected DesktopSsoConnectionTimedOutException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
