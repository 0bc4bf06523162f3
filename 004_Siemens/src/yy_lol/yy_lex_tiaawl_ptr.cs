namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_lex_tiaawl_obj, as its classes implement it; it extends yy_lex_ptr_small.
    /// </summary>
    public interface yy_lex_tiaawl_ptr : yy_lex_ptr_small {
    }
}
