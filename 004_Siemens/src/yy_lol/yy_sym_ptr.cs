namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_sym_ptr.
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_sym_ptr {
        void yy_sym_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title);
        int yy_sym_flags();
        int yy_sym_flags(int yy_new_flags);
        int yy_sym_len();
        int yy_sym_len(int yy_new_len);
        string yy_sym_str();
        string yy_sym_str(string yy_new_str_ptr);
        int yy_sym_tkn_type();
        int yy_sym_tkn_type(int yy_new_tkn_type);
        int yy_sym_type();
        int yy_sym_type(int yy_new_type);
        bool yy_sym_valid_obj();
    } // interface yy_sym_ptr
} // namespace yy_lol
