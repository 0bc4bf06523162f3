namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_psr_awl_obj, as its classes implement it; it extends yy_psr_ptr.
    /// </summary>
    public interface yy_psr_awl_ptr : yy_psr_ptr {
    }
}
