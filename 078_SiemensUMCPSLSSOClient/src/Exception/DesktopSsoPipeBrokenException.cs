/*
 * Defines a plain serializable exception for a broken pipe connection, with the standard
 * constructors and no extra state.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.UMC.PSLSSO.Client.Exception
{
    [Serializable]
    internal class DesktopSsoPipeBrokenException : System.Exception
    {
        internal DesktopSsoPipeBrokenException()
        {
        }

        internal DesktopSsoPipeBrokenException(string message)
            : base(message)
        {
        }

        internal DesktopSsoPipeBrokenException(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Only the base exception fields are read back during deserialization.
        /// </summary>
        protected DesktopSsoPipeBrokenException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
