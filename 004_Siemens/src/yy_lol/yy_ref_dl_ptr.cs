namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_ref_dl_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_ref_dl_ptr {
        bool yy_ref_dl_ign();
        bool yy_ref_dl_ign(bool yy_new_ref_stack_dl_ign);
        void yy_ref_dl_rslt_if_eq(object yy_ref_rslt_to_dl);
    } // interface yy_ref_dl_ptr
} // namespace yy_lol
