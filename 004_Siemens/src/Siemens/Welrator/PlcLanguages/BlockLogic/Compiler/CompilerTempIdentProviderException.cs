using System;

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
    }
}
