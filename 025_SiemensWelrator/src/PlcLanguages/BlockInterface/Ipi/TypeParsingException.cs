/*
 * Defines a serializable exception for type parsing failures, whose message joins the type name
 * with the reason.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    [Serializable]
    public sealed class TypeParsingException : Exception
    {
        /// <summary>
        /// The message reads as the type name, then ": ", then msg.
        /// </summary>
        public TypeParsingException(string typename, string msg) : base(typename + ": " + msg)
        {
        }

        /// <summary>
        /// Used only when deserializing; it restores the exception's stored state.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.Demand,
                                                        SerializationFormatter = true)]
        private TypeParsingException(System.Runtime.Serialization.SerializationInfo info,
                                     System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
