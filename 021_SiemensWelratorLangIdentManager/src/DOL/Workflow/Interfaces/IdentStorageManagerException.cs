using Siemens.Welrator.PlcLanguages.IdentManager;
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces
{
    /// <summary>
    /// thrown if access to ident storage entities failed
    /// </summary>
    [Serializable]
    public class IdentStorageManagerException : IdentManagerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentStorageManagerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public IdentStorageManagerException(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentStorageManagerException"/> class.
        /// </summary>
        public IdentStorageManagerException() : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the class with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="info"/> parameter is null.</exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).</exception>
        public IdentStorageManagerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IdentStorageManagerException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public IdentStorageManagerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
