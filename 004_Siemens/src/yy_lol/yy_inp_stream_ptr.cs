namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_inp_stream_ptr
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_inp_stream_ptr: yy_inp_ptr, yy_loc_ptr, yy_loc_print_ptr {
        bool yy_inp_is_fstream(string yy_new_filename);
        bool yy_inp_is_fstream(string yy_new_filename, int yy_open_mode);
        bool yy_inp_is_fstream(string yy_new_filename, string[] yy_new_suffixes);
        bool yy_inp_is_fstream(string yy_new_filename, string[] yy_new_suffixes, int yy_open_mode);
        bool yy_inp_is_fstream(string yy_new_filename, string[] yy_new_suffixes, string[] yy_new_paths);
        bool yy_inp_is_fstream(string yy_new_filename, string[] yy_new_suffixes, string[] yy_new_paths, int yy_open_mode);
        bool yy_inp_is_stdin();
    } // interface yy_inp_stream_ptr
} // namespace yy_lol
