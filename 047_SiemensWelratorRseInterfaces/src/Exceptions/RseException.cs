/*
 * Declares a serializable exception type on top of AutomationException. It adds no state, and each
 * constructor hands its arguments unchanged to the matching base constructor.
 */
using System;
using System.Runtime.Serialization;
using Exception = System.Exception;


namespace Siemens.Welrator.Rse.Interfaces.Exceptions
{
    /// <summary>
    /// Exception that is thrown by the business layer.
    /// </summary>
    [Serializable]
    public class RseException : Automation.Basics.AutomationException
    {
        public RseException() 
        {
        }

        public RseException(string message)  
            : base(message)
        {
        }

        public RseException(string message, Exception innerException)   
            : base(message, innerException)
        {
        }

        public RseException(string message, object argument)  
            : base(message, argument)
        {
        }

        /// <summary>
        /// Used when the exception is rebuilt by serialization: the SerializationInfo and
        /// StreamingContext go straight to the base constructor, whatever the parameter names say.
        /// </summary>
        protected RseException(SerializationInfo message, StreamingContext argument)  
            : base(message, argument)
        {
        }
    }
}
