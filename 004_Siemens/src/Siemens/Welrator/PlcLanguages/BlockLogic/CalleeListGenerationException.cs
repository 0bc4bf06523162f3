/*
 * Defines an internal exception for callee list generation failures, passing its message, inner
 * exception and serialized state unchanged to the CalleeListException base.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [Serializable]
    internal class CalleeListGenerationException : Siemens.Welrator.PlcLanguages.PLInterface.CalleeListException
    {
        public CalleeListGenerationException(string message) : base(message) { }

        public CalleeListGenerationException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Callers of this deserialization constructor must hold serialization-formatter permission
        /// before the base restores state.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        protected CalleeListGenerationException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
