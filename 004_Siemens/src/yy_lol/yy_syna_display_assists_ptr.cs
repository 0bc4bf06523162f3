namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_syna_display_assists_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_syna_display_assists_ptr {
        bool yy_syna_display_assists();
        bool yy_syna_display_assists(bool yy_new_syna_display_assists);
    } // interface yy_syna_display_assists_ptr
} // namespace yy_lol
