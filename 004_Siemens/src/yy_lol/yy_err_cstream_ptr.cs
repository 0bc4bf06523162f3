namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_err_cstream_obj, as its classes implement it; it extends yy_err_gen_ptr.
    /// </summary>
    public interface yy_err_cstream_ptr : yy_err_gen_ptr {
    }
}
