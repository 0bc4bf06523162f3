using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Thrown by an instruction's compiler when the instruction can't be compiled; it carries either a plain message
    /// or the error to report for the block.
    /// </summary>
    public class InstructionCompilerException : CompilerException
    {
        private readonly ErrorInfo m_ErrorInfo;
        private readonly bool m_HasErrorInfo;

        public InstructionCompilerException(string message) : base(message)
        {
        }

        public InstructionCompilerException(ErrorInfo errorInfo) : base(errorInfo.BlockLogicError.ToString())
        {
            m_ErrorInfo = errorInfo;
            m_HasErrorInfo = true;
        }

        public bool HasErrorInfo
        {
            get { return m_HasErrorInfo; }
        }

        public ErrorInfo ErrorInfo
        {
            get { return m_ErrorInfo; }
        }
    }
}
