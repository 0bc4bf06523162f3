using System;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Compiler.Common
{
    /// <summary>
    /// The Exception thrown if a compile error occurs.
    /// </summary>
    public class FCompilerException : FailsafeException
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="FCompilerException"/> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        public FCompilerException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="FCompilerException"/> class.
        /// </summary>
        /// <param name="message">The error message.</param>
        /// <param name="innerException">The inner exception.</param>
        public FCompilerException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
