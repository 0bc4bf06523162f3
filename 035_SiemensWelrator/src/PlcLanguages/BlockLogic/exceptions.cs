using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Exception if a value is outside of a specified ranger
    /// </summary>
    [Serializable]
    [PublicUse]
    public class NumberOutOfRangeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the NumberOutOfRangeException class. 
        /// </summary>
        /// <param name="msg">message</param>
        public NumberOutOfRangeException(string msg)
            : base(msg)
        {

        }

        /// <summary>
        /// Initializes a new instance of the NumberOutOfRangeException class. 
        /// </summary>        
        public NumberOutOfRangeException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the NumberOutOfRangeException class. 
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="innerException">inner exception</param>
        public NumberOutOfRangeException(string message, Exception innerException):
            base(message, innerException)
        {
        }

    }

    /// <summary>
    /// This exception is thrown, if a method is called with unsupported OB types.
    /// </summary>
    [Serializable]
    [PublicUse]
    public class UnsupportedOBTypeException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the UnsupportedOBTypeException class. 
        /// </summary>
        /// <param name="msg">message</param>
        public UnsupportedOBTypeException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Initializes a new instance of the UnsupportedOBTypeException class. 
        /// </summary>        
        public UnsupportedOBTypeException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the UnsupportedOBTypeException class. 
        /// </summary>
        /// <param name="message">message</param>
        /// <param name="innerException">inner exception</param>
        public UnsupportedOBTypeException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

    }
}
