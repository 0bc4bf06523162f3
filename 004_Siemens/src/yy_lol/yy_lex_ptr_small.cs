namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_lex_obj_small, as its classes implement it; it extends yy_lex_ptr.
    /// </summary>
    public interface yy_lex_ptr_small : yy_lex_ptr {
    }
}
