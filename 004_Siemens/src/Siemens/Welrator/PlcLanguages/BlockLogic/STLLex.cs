namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The STL lexer's view of a statement line.
    /// </summary>
    internal static class STLLex
    {
        /// <summary>
        /// The parts of a statement line in their order on the line; each indexes the blanks (NumBLs) and line breaks
        /// (NumCRs) kept before it.
        /// </summary>
        internal enum LEXERROR_CONTEXT
        {
            LABEL,
            COLON,
            MNEMONIC,
            OPKZ,
            LEFT_BRACKET,
            AR,
            COMMA,
            OPERAND,
            RIGHT_BRACKET,
            IDB,
            SEMICOLON,
        }
    }
}
