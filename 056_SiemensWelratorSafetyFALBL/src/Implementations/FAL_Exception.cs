using System;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    /// <summary>
    /// Represents errors that occur during BL layer execution.
    /// </summary>
    public class FAL_Exception : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FAL_Exception"/> class.
        /// </summary>
        public FAL_Exception(string message) : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FAL_Exception"/> class
        /// with a specified error message and a reference to the inner exception 
        /// that is the cause of this exception.
        /// </summary>
        public FAL_Exception(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
