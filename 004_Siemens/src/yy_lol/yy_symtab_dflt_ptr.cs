namespace yy_lol {

    /// <summary>
    /// The parser runtime's interface of yy_symtab_dflt_obj, as its classes implement it; it extends yy_symtab_ptr.
    /// </summary>
    public interface yy_symtab_dflt_ptr : yy_symtab_ptr {
    }
}
