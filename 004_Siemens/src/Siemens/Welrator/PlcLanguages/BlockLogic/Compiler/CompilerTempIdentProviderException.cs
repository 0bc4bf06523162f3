using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Thrown by the compiler's temporary ident provider when it can't create a temporary ident or constant.
    /// </summary>
    [Serializable]
    public class CompilerTempIdentProviderException : CompilerException
    {
        public CompilerTempIdentProviderException(string message) : base(message)
        {
        }

        public CompilerTempIdentProviderException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public CompilerTempIdentProviderException(ErrorInfo errorInfo) : base(errorInfo.BlockLogicError.ToString())
        {
            ErrorInfo = errorInfo;
        }

        /// <summary>The error to report for the block, when the exception was raised with one.</summary>
        public ErrorInfo ErrorInfo { get; }
    }
}
