namespace yy_lol {
    using System.CodeDom.Compiler;

    // Interface yy_inp_ptr
    [GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
    public interface yy_inp_ptr: yy_loc_ptr, yy_loc_print_ptr {
        bool yy_inp_attached();
        void yy_inp_buf_fill();
        bool yy_inp_close(bool yy_free_it);
        yy_buf_ptr yy_inp_cur_buf();
        yy_buf_ptr yy_inp_cur_buf(yy_buf_ptr yy_new_buf_obj);
        yy_err_ptr yy_inp_cur_err();
        yy_err_ptr yy_inp_cur_err(yy_err_ptr yy_new_err_obj);
        yy_lex_ptr yy_inp_cur_lex();
        yy_lex_ptr yy_inp_cur_lex(yy_lex_ptr yy_new_lex_obj);
        long yy_inp_cur_offset(int yy_buf_char);
        long yy_inp_cur_offset();
        void yy_inp_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title);
        string yy_inp_filename();
        string yy_inp_filename(string yy_new_filename);
        bool yy_inp_not_attached();
        yy_inp_ptr yy_inp_prev_ptr();
        yy_inp_ptr yy_inp_prev_ptr(yy_inp_ptr yy_new_prev_ptr);
        void yy_inp_rewind();
        bool yy_inp_valid_obj();

        // Saving and restoring input buffer state.
        int yy_inp_buf_state();
        int yy_inp_buf_state(int yy_new_buf_state);
        void yy_inp_buf_save();
        void yy_inp_buf_restore();
    } // interface yy_inp_ptr
} // namespace yy_lol
