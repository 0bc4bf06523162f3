namespace Siemens.Welrator.Lang.Tags.DOLExternal.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>  
    /// Custom exception class for defining any exceptions that occur while operating 
    /// TagSystem. It is the base class for all custom exceptions defined for TagSystem.
    /// </summary>  
    [Serializable]
    public class TagSystemException : Exception
    {
        public TagSystemException(string message)
            : base(message)
        {
        }

        public TagSystemException()
        {
        }

        public TagSystemException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// The serialization constructor is kept so the exception can cross serialization
        /// boundaries, as Serializable requires.
        /// </summary>
        protected TagSystemException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
