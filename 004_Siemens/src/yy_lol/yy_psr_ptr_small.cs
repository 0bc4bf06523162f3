namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_psr_obj_small, as its classes implement it; it extends yy_psr_ptr.
    /// </summary>
    public interface yy_psr_ptr_small : yy_psr_ptr {
    }
}
