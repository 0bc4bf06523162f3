using System;
using System.Runtime.Serialization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Raised as a compiler exception of the PLC languages (named by ExpectedErrorException).
    /// </summary>
    [Serializable]
    public class CompilerException : Exception
    {
        public CompilerException()
        {
        }

        public CompilerException(string message) : base(message)
        {
        }

        public CompilerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected CompilerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
