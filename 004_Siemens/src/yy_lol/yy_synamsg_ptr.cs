namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_synamsg_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_synamsg_ptr {
        string yy_synamsg_message();
    } // interface yy_synamsg_ptr
} // namespace yy_lol
