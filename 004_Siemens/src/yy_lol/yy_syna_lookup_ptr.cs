namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_syna_lookup_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_syna_lookup_ptr {
        yy_synamsg_ptr yy_syna_lookup_msg(int yy_syna_num);
        void yy_syna_lookup_msg_done(yy_synamsg_ptr yy_syna_msg);
    } // interface yy_syna_lookup_ptr
} // namespace yy_lol
