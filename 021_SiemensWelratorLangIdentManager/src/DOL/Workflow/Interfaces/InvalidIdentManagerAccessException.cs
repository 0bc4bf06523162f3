using Siemens.Welrator.PlcLanguages.IdentManager;
using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces
{
    /// <summary>
    /// thrown in case of invalid ident manager access, especially if 
    /// remote mode is true or writing is not allowed but write
    /// access is requested.
    /// </summary>
    [Serializable]
    public class InvalidIdentManagerAccessException : IdentManagerException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidIdentManagerAccessException"/> class.
        /// </summary>
        public InvalidIdentManagerAccessException():base()
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidIdentManagerAccessException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public InvalidIdentManagerAccessException(string message) : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidIdentManagerAccessException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="inner">The inner.</param>
        public InvalidIdentManagerAccessException(string message,Exception inner):base(message,inner)
        {
        }


        /// <summary>
        /// Initializes a new instance of the class with serialized data.
        /// </summary>
        /// <param name="si">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="sc">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
        /// <exception cref="T:System.ArgumentNullException">The <paramref name="si"/> parameter is null.</exception>
        /// <exception cref="T:System.Runtime.Serialization.SerializationException">The class name is null or <see cref="P:System.Exception.HResult"/> is zero (0).</exception>
        protected InvalidIdentManagerAccessException(SerializationInfo si, StreamingContext sc) 
            : base(si, sc)
        {
        }
    }
}
