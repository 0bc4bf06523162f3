namespace yy_lol {

    /// <summary>
    /// The statement-list grammar's start tokens, as the parser hands them to yy_psr_start to choose
    /// the grammar entry point; 0 (no start token) parses a complete program.
    /// </summary>
    public enum TokenType {
        /// <summary>A single operand.</summary>
        LITOK_WORD = 1,
        /// <summary>A single statement line.</summary>
        LITOK__MNEMONIC,
        /// <summary>A network.</summary>
        LITOK_NETWORKEND,
        /// <summary>A variable section.</summary>
        LITOK_VARSECTIONEND,
        /// <summary>An initial value.</summary>
        LITOK_INITVALUE
    }
}
