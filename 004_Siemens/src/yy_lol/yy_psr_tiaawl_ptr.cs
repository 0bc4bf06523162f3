namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_psr_tiaawl_obj, as its classes implement it; it extends yy_psr_ptr.
    /// </summary>
    public interface yy_psr_tiaawl_ptr : yy_psr_ptr {
    }
}
