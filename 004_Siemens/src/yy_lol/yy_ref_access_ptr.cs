namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_ref_access_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_ref_access_ptr: yy_ref_memento_ptr, yy_ref_dl_ptr {
        void yy_ref_factory_assign(yy_ref_obj yy_target, yy_ref_obj yy_source);
        void yy_ref_factory_array_assign(yy_ref_obj[] yy_array, int yy_target, int yy_source);
        void yy_ref_factory_array_assign(yy_ref_obj[] yy_array, int yy_target, yy_ref_obj yy_source);
        yy_ref_obj yy_ref_factory_array_deref(yy_ref_obj[] yy_array, int yy_source);
        int yy_ref_factory_array_deref_int(yy_ref_obj[] yy_array, int yy_source);
        object yy_ref_factory_array_deref_ptr(yy_ref_obj[] yy_array, int yy_source);
        int yy_ref_factory_array_deref_type(yy_ref_obj[] yy_array, int yy_source);
    } // interface yy_ref_access_ptr
} // namespace yy_lol
