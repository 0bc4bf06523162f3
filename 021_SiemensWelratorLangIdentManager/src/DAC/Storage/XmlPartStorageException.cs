using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    /// <summary>
    /// Exception thrown when accessing storage file consisted of single or multiple XML parts.
    /// </summary>
    [Serializable]
    public sealed class XmlPartStorageException : Exception
    {
        public XmlPartStorageException() 
        {
        }

        public XmlPartStorageException( string msg )
            : base( msg )
        {
        }

        /// <summary>
        /// Keeps the underlying failure as InnerException.
        /// </summary>
        public XmlPartStorageException( string msg, Exception inner )
            : base( msg, inner)
        {
        }

        /// <summary>
        /// Deserialization constructor, private because the class is sealed; without it,
        /// deserializing this exception fails.
        /// </summary>
        private XmlPartStorageException( SerializationInfo si, StreamingContext sc )
            : base( si, sc )
        {
        }
    }   
}
