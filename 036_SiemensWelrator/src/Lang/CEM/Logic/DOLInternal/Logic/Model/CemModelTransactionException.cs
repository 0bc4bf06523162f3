using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    /// <summary>
    /// Exception that is thrown if a CEM model transaction fails.
    /// </summary>
    [Serializable]
    public class CemModelTransactionException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CemModelTransactionException" /> class.
        /// </summary>
        public CemModelTransactionException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CemModelTransactionException" /> class
        /// with a specified error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public CemModelTransactionException(String message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CemModelTransactionException" /> class
        /// with a specified error message and a reference to the inner exception that 
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public CemModelTransactionException(String message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CemModelTransactionException" /> class
        /// with serialized data.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
        protected CemModelTransactionException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
