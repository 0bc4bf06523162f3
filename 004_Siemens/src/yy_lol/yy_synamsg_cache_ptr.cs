namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_synamsg_cache_obj, as its classes implement it; it extends yy_synamsg_dflt_ptr.
    /// </summary>
    public interface yy_synamsg_cache_ptr : yy_synamsg_dflt_ptr {
    }
}
