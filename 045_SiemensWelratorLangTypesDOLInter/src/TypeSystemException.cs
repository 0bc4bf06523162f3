/*
 * Serializable exception that carries only a message.
 */
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem
{
    [Serializable]
    public class TypeSystemException : Exception
    {
        public TypeSystemException(string message)
          : base(message)
        {
        }
        /// <summary>
        /// Deserialization constructor, needed so the serializable exception can be rebuilt by
        /// runtime serialization.
        /// </summary>
        protected TypeSystemException(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
        }
    }
}
