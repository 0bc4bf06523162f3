namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_syna_display_prefix_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_syna_display_prefix_ptr {
        string yy_syna_display_prefix();
        string yy_syna_display_prefix(string yy_new_syna_display_prefix);
    } // interface yy_syna_display_prefix_ptr
} // namespace yy_lol
