namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_lex_awl_obj, as its classes implement it; it extends yy_lex_ptr.
    /// </summary>
    public interface yy_lex_awl_ptr : yy_lex_ptr {
    }
}
