namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
    internal enum MacroBrivobexTokenType
    {
        /// <summary>
        /// None is zero, so an unset token type reads as None.
        /// </summary>
        None = 0,
        /// <summary>
        /// The values after None are implicit, so inserting or reordering members shifts every
        /// later number.
        /// </summary>
        Whitespace,
        Colon,
        Assignment,
        NewLine,
        SemiColon,
        Comma,
        SquareBracketOpen,
        SquareBracketClose,
        Star,
        Dot,
        Text,
        Operand,
        Comment,
        CompilerDirective,
        Begin,
        EndFunction,
        Version,
        Function,
        Title,
        Author,
        Family,
        Name,
        If,
        Then,
        Else,
        ElsIf,
        EndIf,
        Goto,
        And,
        Or,
        Xor,
        Mod,
        Div,
        VarInput,
        VarOutput,
        VarInOut,
        VarTemp,
        EndVar,
        Var,
        Constant,
        Of,
        Int,
        DInt,
        LInt,
        Word,
        DWord,
        LWord,
        Bool,
        Byte,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        EndOfDocument = 50,
    }
}
