namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_sym_dflt_obj, as its classes implement it; it extends yy_sym_ptr.
    /// </summary>
    public interface yy_sym_dflt_ptr : yy_sym_ptr {
    }
}
