namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_synamsg_dflt_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_synamsg_dflt_ptr: yy_synamsg_ptr {
        int yy_synamsg_number();
    } // interface yy_synamsg_dflt_ptr
} // namespace yy_lol
