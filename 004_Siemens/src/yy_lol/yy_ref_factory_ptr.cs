namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_ref_factory_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_ref_factory_ptr: yy_ref_access_ptr, yy_ref_memento_ptr, yy_ref_dl_ptr {
        yy_ref_obj yy_ref_factory_new_obj(int yy_int, int yy_type);
        yy_ref_obj yy_ref_factory_new_obj(int yy_int);
        yy_ref_obj yy_ref_factory_new_obj();
        yy_ref_obj[] yy_ref_factory_new_array(int yy_size);
        void yy_ref_factory_ast_delete(yy_ref_obj[] yy_ref);
        yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom, int yy_copy_top);
        yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom);
        yy_ref_obj[] yy_ref_factory_grow_array(int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size);
        int yy_ref_obj_size(int yy_ref_size, string file, int lineno);
    } // interface yy_ref_factory_ptr
} // namespace yy_lol
