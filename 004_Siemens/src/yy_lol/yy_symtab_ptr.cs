namespace yy_lol {
    using System.CodeDom.Compiler;

    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_symtab_ptr {
        void yy_symtab_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title);
        bool yy_symtab_insensitive_kws();
        bool yy_symtab_insensitive_kws(bool yy_new_value);
        yy_sym_ptr yy_symtab_install_kw(string yy_text_ptr, int yy_len, int yy_tkn_type, bool yy_case_sensitive);
        yy_sym_ptr yy_symtab_install_kw(string yy_text_ptr, int yy_len, int yy_tkn_type, bool yy_case_sensitive, int yy_type);
        yy_sym_ptr yy_symtab_lookup(string yy_text_ptr, int yy_len, int yy_type);
        yy_sym_ptr yy_symtab_lookup_kw(string yy_text_ptr, int yy_len, int yy_type);
        yy_sym_ptr yy_symtab_lookup_only(string yy_text_ptr, int yy_len, int yy_type);
        yy_sym_ptr yy_symtab_lookup_only_kw(string yy_text_ptr, int yy_len, int yy_type);
        bool yy_symtab_remove_sym(yy_sym_ptr yy_this_sym);
        bool yy_symtab_valid_obj();
    } // interface yy_symtab_ptr
} // namespace yy_lol
