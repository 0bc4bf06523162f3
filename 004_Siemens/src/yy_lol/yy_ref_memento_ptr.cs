namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_ref_memento_ptr
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_ref_memento_ptr: yy_ref_dl_ptr {
        object yy_ref_restore_data(object yy_data_ptr, yy_ref_obj[] yy_array, int yy_target);
        object yy_ref_save_data(object yy_data_ptr, yy_ref_obj[] yy_array, int yy_source);
        int yy_ref_sizeof_data();
    } // interface yy_ref_memento_ptr
} // namespace yy_lol
