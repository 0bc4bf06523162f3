namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_ast_obj, as its classes implement it.
    /// </summary>
    public interface yy_ast_ptr {
    }
}
