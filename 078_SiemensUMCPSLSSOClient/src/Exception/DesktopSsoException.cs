/*
 * Defines a general serializable exception for this client that adds nothing to System.Exception
 * beyond internal constructors.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    [Serializable]
    internal class DesktopSsoException : System.Exception
    {
        internal DesktopSsoException()
        {
        }

        internal DesktopSsoException(string message)
            : base(message)
        {
        }

        internal DesktopSsoException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Restores only the base exception fields from the serialized data.
        /// </summary>
        protected DesktopSsoException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
