using System.CodeDom.Compiler;

namespace yy_lol {
  [GeneratedCode("Yacc++", "2.5.18.0")]
  public class yy_lex_kw_obj {
    public int yy_tkn_type;
    public int yy_len;
    public string yy_kw_ptr;
    public yy_lex_kw_obj(int yy_new_tkn_type,
                         int yy_new_len,
                         string yy_new_kw_ptr)
    { yy_tkn_type = yy_new_tkn_type;
      yy_len = yy_new_len;
      yy_kw_ptr = yy_new_kw_ptr;
    }
  } // class yy_lex_kw_obj

  [GeneratedCode("Yacc++", "2.5.18.0")]
  public struct yy_lex_rng_ {
    public int yy_bot;
    public int yy_cmd_ix;
    public yy_lex_rng_(int yy_new_bot,int yy_new_cmd_ix)
    { yy_bot = yy_new_bot;
      yy_cmd_ix = yy_new_cmd_ix;
    }
  }; // struct  yy_lex_rng_

  [GeneratedCode("Yacc++", "2.5.18.0")]
  public struct yy_lex_small_dt {
    public int yy_num_lex_rngs;
    public yy_lex_rng_[] yy_lex_rng;
    public yy_lex_small_dt(int yy_new_num_lex_rngs,
                           params yy_lex_rng_[] yy_new_lex_rng)
    { yy_num_lex_rngs = yy_new_num_lex_rngs;
      yy_lex_rng = yy_new_lex_rng;
    }
  }; // struct  yy_lex_small_dt

  [GeneratedCode("Yacc++", "2.5.18.0")]
  public struct yy_lex_dynamic_struct {
    public yy_inp_ptr   yy_this_inp_obj;
    public yy_symtab_ptr yy_this_symtab_obj;
    public yy_ref_obj   yy_this_lex_rslt_val;
    public yy_buf_ptr yy_this_buf_obj;
    public bool yy_this_lex_is_done;
    public bool yy_this_lex_error_flag;
    public int yy_this_lex_tkn_count;
    public int yy_this_lex_state;
    public int yy_this_lex_class;
    public int yy_this_lex_cur_start_state;
    public int[] yy_this_lex_cmd;
    public int  yy_lex_this_cmd;
    public int[] yy_lex_nterm_lhead;
    public int  yy_lex_nterm_lhead_ix;
    public int[] yy_lex_rdc_state;
    public int  yy_lex_rdc_ix;

    // From class yy_buffer
    public void yy_buf_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
    { yy_this_buf_obj.yy_buf_dmp(yy_this_err_obj, yy_dmp_title); }
    public int yy_buf_end()
    { return yy_this_buf_obj.yy_buf_end(); }
    public int yy_buf_end(int yy_new_end)
    { return yy_this_buf_obj.yy_buf_end(yy_new_end); }
    public bool yy_buf_eof_read()
    { return yy_this_buf_obj.yy_buf_eof_read(); }
    public bool yy_buf_eof_read(bool yy_new_eof_read)
    { return yy_this_buf_obj.yy_buf_eof_read(yy_new_eof_read); }
    public void yy_buf_extend()
    { yy_this_buf_obj.yy_buf_extend(); }
    public void yy_buf_extend(int yy_extend_buf_by)
    { yy_this_buf_obj.yy_buf_extend(yy_extend_buf_by); }
    public void yy_buf_ins(string yy_new_array_to_insert, int yy_new_array_length)
    { yy_this_buf_obj.yy_buf_ins(yy_new_array_to_insert, yy_new_array_length); }
    public void yy_buf_init()
    { yy_this_buf_obj.yy_buf_init(); }
    public int yy_buf_lhead_char()
    { return yy_this_buf_obj.yy_buf_lhead_char(); }
    public int yy_buf_lhead_char(int yy_new_buf_lhead_char)
    { return yy_this_buf_obj.yy_buf_lhead_char(yy_new_buf_lhead_char); }
    public bool yy_buf_lhead_to_read()
    { return yy_this_buf_obj.yy_buf_lhead_to_read(); }
    public bool yy_buf_lhead_unread()
    { return yy_this_buf_obj.yy_buf_lhead_unread(); }
    public void yy_buf_mark_lhead_read()
    { yy_this_buf_obj.yy_buf_mark_lhead_read(); }
    public void yy_buf_mark_nterm_lhead()
    { yy_this_buf_obj.yy_buf_mark_nterm_lhead(); }
    public void yy_buf_mark_nterm_read()
    { yy_this_buf_obj.yy_buf_mark_nterm_read(); }
    public int yy_buf_offset(int yy_buf_char, bool adjust_for_newlines)
    { return yy_this_buf_obj.yy_buf_offset(yy_buf_char, adjust_for_newlines); }
    public int yy_buf_offset(int yy_buf_char)
    { return yy_this_buf_obj.yy_buf_offset(yy_buf_char); }
    public int yy_buf_offset()
    { return yy_this_buf_obj.yy_buf_offset(); }
    public int yy_buf_read()
    { return yy_this_buf_obj.yy_buf_read(); }
    public int yy_buf_read(int yy_new_read)
    { return yy_this_buf_obj.yy_buf_read(yy_new_read); }
    public void yy_buf_read_eof_lhead()
    { yy_this_buf_obj.yy_buf_read_eof_lhead(); }
    public void yy_buf_read_lhead()
    { yy_this_buf_obj.yy_buf_read_lhead(); }
    public void yy_buf_reset()
    { yy_this_buf_obj.yy_buf_reset(); }
    public void yy_buf_set_eof()
    { yy_this_buf_obj.yy_buf_set_eof(); }
    public int yy_buf_size()
    { return yy_this_buf_obj.yy_buf_size(); }
    public int yy_buf_size(int yy_new_size)
    { return yy_this_buf_obj.yy_buf_size(yy_new_size); }
    public char[] yy_buf_start()
    { return yy_this_buf_obj.yy_buf_start(); }
    public char[] yy_buf_start(char[] yy_new_start)
    { return yy_this_buf_obj.yy_buf_start(yy_new_start); }
    public void yy_buf_start_tkn()
    { yy_this_buf_obj.yy_buf_start_tkn(); }
    public int yy_buf_tkn_end()
    { return yy_this_buf_obj.yy_buf_tkn_end(); }
    public int yy_buf_tkn_end(int yy_new_tkn_end)
    { return yy_this_buf_obj.yy_buf_tkn_end(yy_new_tkn_end); }
    public int yy_buf_tkn_start()
    { return yy_this_buf_obj.yy_buf_tkn_start(); }
    public int yy_buf_tkn_start(int yy_new_tkn_start)
    { return yy_this_buf_obj.yy_buf_tkn_start(yy_new_tkn_start); }
    public int yy_buf_unread_len()
    { return yy_this_buf_obj.yy_buf_unread_len(); }
    public void yy_buf_wrap()
    { yy_this_buf_obj.yy_buf_wrap(); }
    public char yy_lex_char(int i)
    { return yy_this_buf_obj.yy_lex_char(i); }
    public int yy_lex_len()
    { return yy_this_buf_obj.yy_lex_len(); }
    public string yy_lex_token()
    { return yy_this_buf_obj.yy_lex_token(); }

    // From class yy_buffer_loc
    public int yy_buf_colno()
    { return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_colno(); }
    public int yy_buf_colno(int yy_new_colno)
    { return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_colno(yy_new_colno); }
    public string yy_buf_filename()
    { return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_filename(); }
    public string yy_buf_filename(string yy_new_filename)
    { return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_filename(yy_new_filename); }
    public int yy_buf_lineno()
    { return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(); }
    public int yy_buf_lineno(int yy_new_lineno)
    { return ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_lineno(yy_new_lineno); }
    public void yy_buf_newline(int yy_lineno_delta, int yy_start_colno)
    { ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_newline(yy_lineno_delta, yy_start_colno); }
    public void yy_buf_newline(int yy_lineno_delta)
    { ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_newline(yy_lineno_delta); }
    public void yy_buf_newline()
    { ((yy_buf_loc_ptr)yy_this_buf_obj).yy_buf_newline(); }
    public void yy_buf_loc_init()
    { yy_this_buf_obj.yy_buf_loc_init(); }

    // From class yy_loc_print
    public yy_loc_ptr yy_loc_prev()
    { return ((yy_loc_ptr)yy_this_buf_obj).yy_loc_prev(); }
    public yy_loc_ptr yy_loc_prev(yy_loc_ptr yy_new_prev)
    { return ((yy_loc_ptr)yy_this_buf_obj).yy_loc_prev(yy_new_prev); }
    public bool yy_loc_print_self(yy_err_ptr yy_err_obj_to_print_self_to)
    { return ((yy_loc_print_ptr)yy_this_buf_obj).yy_loc_print_self(yy_err_obj_to_print_self_to); }
    public bool yy_loc_print_self()
    { return ((yy_loc_print_ptr)yy_this_buf_obj).yy_loc_print_self(); }
  }; // struct  yy_lex_dynamic_struct

  [GeneratedCode("Yacc++", "2.5.18.0")]
  public class yy_lex_dynamic_obj {
    protected yy_lex_dynamic_struct yy_lex_dynamic_data;
    public yy_lex_dynamic_obj(yy_inp_ptr   yy_new_inp_obj,
                              yy_symtab_ptr yy_new_symtab_obj,
                              yy_ref_obj   yy_new_lex_rslt_val,
                              bool yy_new_lex_is_done,
                              bool yy_new_lex_error_flag,
                              int yy_new_lex_tkn_count,
                              int yy_new_lex_state,
                              int yy_new_lex_class,
                              int yy_new_lex_cur_start_state,
                              int[] yy_new_lex_cmd)
    { yy_lex_dynamic_data.yy_this_inp_obj = yy_new_inp_obj;
      yy_lex_dynamic_data.yy_this_symtab_obj = yy_new_symtab_obj;
      yy_lex_dynamic_data.yy_this_lex_rslt_val = yy_new_lex_rslt_val;
      yy_lex_dynamic_data.yy_this_lex_is_done = yy_new_lex_is_done;
      yy_lex_dynamic_data.yy_this_lex_error_flag = yy_new_lex_error_flag;
      yy_lex_dynamic_data.yy_this_lex_tkn_count = yy_new_lex_tkn_count;
      yy_lex_dynamic_data.yy_this_lex_state = yy_new_lex_state;
      yy_lex_dynamic_data.yy_this_lex_class = yy_new_lex_class;
      yy_lex_dynamic_data.yy_this_lex_cur_start_state = yy_new_lex_cur_start_state;
      yy_lex_dynamic_data.yy_this_lex_cmd = yy_new_lex_cmd;
      yy_lex_dynamic_data.yy_lex_this_cmd = 0;
      yy_lex_dynamic_data.yy_lex_nterm_lhead_ix = 0;
      yy_lex_dynamic_data.yy_lex_rdc_ix = 0;
      yy_lex_dynamic_data.yy_lex_nterm_lhead = null;
      yy_lex_dynamic_data.yy_lex_rdc_state = null;
      yy_lex_dynamic_data.yy_this_buf_obj = new yy_buf_obj();
    } // 10-args constructor

    // begin yy_buffer
    public virtual yy_buf_ptr yy_lex_cur_buf() { return yy_lex_dynamic_data.yy_this_buf_obj; }
    public virtual yy_buf_ptr yy_lex_cur_buf(yy_buf_ptr yy_new_lex_cur_buf) { return yy_lex_dynamic_data.yy_this_buf_obj = yy_new_lex_cur_buf; }

    public yy_inp_ptr yy_lex_cur_inp() { return yy_lex_dynamic_data.yy_this_inp_obj; }
    public yy_inp_ptr yy_lex_cur_inp(yy_inp_ptr yy_new_inp_ptr) { return yy_lex_dynamic_data.yy_this_inp_obj = yy_new_inp_ptr; }
    public yy_symtab_ptr yy_lex_cur_symtab() { return yy_lex_dynamic_data.yy_this_symtab_obj; }

    public yy_ref_obj yy_lex_cur_rslt() { return yy_lex_dynamic_data.yy_this_lex_rslt_val; }
    public yy_ref_obj yy_lex_cur_rslt(yy_ref_obj yy_new_lex_cur_rslt) { return yy_lex_dynamic_data.yy_this_lex_rslt_val = yy_new_lex_cur_rslt; }
    
    public bool yy_lex_error_flag() { return yy_lex_dynamic_data.yy_this_lex_error_flag; }
    public bool yy_lex_error_flag(bool yy_new_lex_error_flag) { return yy_lex_dynamic_data.yy_this_lex_error_flag = yy_new_lex_error_flag; }

    public bool yy_lex_is_done() { return yy_lex_dynamic_data.yy_this_lex_is_done; }
    public bool yy_lex_is_done(bool yy_new_lex_is_done) { return yy_lex_dynamic_data.yy_this_lex_is_done = yy_new_lex_is_done; }

    public int yy_lex_cur_tkn_count() { return yy_lex_dynamic_data.yy_this_lex_tkn_count; }
    public int yy_lex_cur_tkn_count(int yy_new_lex_cur_tkn_count) { return yy_lex_dynamic_data.yy_this_lex_tkn_count = yy_new_lex_cur_tkn_count; }

    public int yy_lex_state() { return yy_lex_dynamic_data.yy_this_lex_state; }
    public int yy_lex_state(int yy_new_lex_state) { return yy_lex_dynamic_data.yy_this_lex_state = yy_new_lex_state; }

    public int yy_lex_class() { return yy_lex_dynamic_data.yy_this_lex_class; }
    public int yy_lex_class(int yy_new_lex_class) { return yy_lex_dynamic_data.yy_this_lex_class = yy_new_lex_class; }

    public int yy_lex_cur_start_state() { return yy_lex_dynamic_data.yy_this_lex_cur_start_state; }
    public int yy_lex_cur_start_state(int yy_new_lex_cur_start_state) { return yy_lex_dynamic_data.yy_this_lex_cur_start_state = yy_new_lex_cur_start_state; }

    public int yy_lex_this_cmd() { return yy_lex_dynamic_data.yy_lex_this_cmd; }
    public int yy_lex_this_cmd(int yy_new_lex_this_cmd) { return yy_lex_dynamic_data.yy_lex_this_cmd = yy_new_lex_this_cmd; }

    // dummy methods
    public object yy_restore_data(object yy_data_ptr) { return yy_data_ptr; }
    public object yy_save_data(object yy_data_ptr) { return yy_data_ptr; }
    public int yy_sizeof_data() { return 0; }
    public virtual int[] yy_lex_nterm_lhead() { return yy_lex_dynamic_data.yy_lex_nterm_lhead; }
    public virtual int[] yy_lex_nterm_lhead(int[] yy_new_lex_nterm_lhead) { return yy_lex_dynamic_data.yy_lex_nterm_lhead = yy_new_lex_nterm_lhead; }

    public virtual int[] yy_lex_rdc_state() { return yy_lex_dynamic_data.yy_lex_rdc_state; }
    public virtual int[] yy_lex_rdc_state(int[] yy_new_lex_rdc_state) { return yy_lex_dynamic_data.yy_lex_rdc_state = yy_new_lex_rdc_state; }

    public virtual int yy_lex_nterm_lhead_ix() { return yy_lex_dynamic_data.yy_lex_nterm_lhead_ix; }
    public virtual int yy_lex_nterm_lhead_ix(int yy_new_lex_nterm_lhead_ix) { return yy_lex_dynamic_data.yy_lex_nterm_lhead_ix = yy_new_lex_nterm_lhead_ix; }

    public virtual int yy_lex_rdc_ix() { return yy_lex_dynamic_data.yy_lex_rdc_ix; }
    public virtual int yy_lex_rdc_ix(int yy_new_lex_rdc_ix) { return yy_lex_dynamic_data.yy_lex_rdc_ix = yy_new_lex_rdc_ix; }

    // From class yy_buffer
    public void yy_buf_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
    { yy_lex_dynamic_data.yy_buf_dmp(yy_this_err_obj, yy_dmp_title); }
    public int yy_buf_end()
    { return yy_lex_dynamic_data.yy_buf_end(); }
    public int yy_buf_end(int yy_new_end)
    { return yy_lex_dynamic_data.yy_buf_end(yy_new_end); }
    public bool yy_buf_eof_read()
    { return yy_lex_dynamic_data.yy_buf_eof_read(); }
    public bool yy_buf_eof_read(bool yy_new_eof_read)
    { return yy_lex_dynamic_data.yy_buf_eof_read(yy_new_eof_read); }
    public void yy_buf_extend()
    { yy_lex_dynamic_data.yy_buf_extend(); }
    public void yy_buf_extend(int yy_extend_buf_by)
    { yy_lex_dynamic_data.yy_buf_extend(yy_extend_buf_by); }
    public void yy_buf_ins(string yy_new_array_to_insert, int yy_new_array_length)
    { yy_lex_dynamic_data.yy_buf_ins(yy_new_array_to_insert, yy_new_array_length); }
    public void yy_buf_init()
    { yy_lex_dynamic_data.yy_buf_init(); }
    public int yy_buf_lhead_char()
    { return yy_lex_dynamic_data.yy_buf_lhead_char(); }
    public int yy_buf_lhead_char(int yy_new_buf_lhead_char)
    { return yy_lex_dynamic_data.yy_buf_lhead_char(yy_new_buf_lhead_char); }
    public bool yy_buf_lhead_to_read()
    { return yy_lex_dynamic_data.yy_buf_lhead_to_read(); }
    public bool yy_buf_lhead_unread()
    { return yy_lex_dynamic_data.yy_buf_lhead_unread(); }
    public void yy_buf_mark_lhead_read()
    { yy_lex_dynamic_data.yy_buf_mark_lhead_read(); }
    public void yy_buf_mark_nterm_lhead()
    { yy_lex_dynamic_data.yy_buf_mark_nterm_lhead(); }
    public void yy_buf_mark_nterm_read()
    { yy_lex_dynamic_data.yy_buf_mark_nterm_read(); }
    public int yy_buf_offset(int yy_buf_char, bool adjust_for_newlines)
    { return yy_lex_dynamic_data.yy_buf_offset(yy_buf_char, adjust_for_newlines); }
    public int yy_buf_offset(int yy_buf_char)
    { return yy_lex_dynamic_data.yy_buf_offset(yy_buf_char); }
    public int yy_buf_offset()
    { return yy_lex_dynamic_data.yy_buf_offset(); }
    public int yy_buf_read()
    { return yy_lex_dynamic_data.yy_buf_read(); }
    public int yy_buf_read(int yy_new_read)
    { return yy_lex_dynamic_data.yy_buf_read(yy_new_read); }
    public void yy_buf_read_eof_lhead()
    { yy_lex_dynamic_data.yy_buf_read_eof_lhead(); }
    public void yy_buf_read_lhead()
    { yy_lex_dynamic_data.yy_buf_read_lhead(); }
    public void yy_buf_reset()
    { yy_lex_dynamic_data.yy_buf_reset(); }
    public void yy_buf_set_eof()
    { yy_lex_dynamic_data.yy_buf_set_eof(); }
    public int yy_buf_size()
    { return yy_lex_dynamic_data.yy_buf_size(); }
    public int yy_buf_size(int yy_new_size)
    { return yy_lex_dynamic_data.yy_buf_size(yy_new_size); }
    public char[] yy_buf_start()
    { return yy_lex_dynamic_data.yy_buf_start(); }
    public char[] yy_buf_start(char[] yy_new_start)
    { return yy_lex_dynamic_data.yy_buf_start(yy_new_start); }
    public void yy_buf_start_tkn()
    { yy_lex_dynamic_data.yy_buf_start_tkn(); }
    public int yy_buf_tkn_end()
    { return yy_lex_dynamic_data.yy_buf_tkn_end(); }
    public int yy_buf_tkn_end(int yy_new_tkn_end)
    { return yy_lex_dynamic_data.yy_buf_tkn_end(yy_new_tkn_end); }
    public int yy_buf_tkn_start()
    { return yy_lex_dynamic_data.yy_buf_tkn_start(); }
    public int yy_buf_tkn_start(int yy_new_tkn_start)
    { return yy_lex_dynamic_data.yy_buf_tkn_start(yy_new_tkn_start); }
    public int yy_buf_unread_len()
    { return yy_lex_dynamic_data.yy_buf_unread_len(); }
    public void yy_buf_wrap()
    { yy_lex_dynamic_data.yy_buf_wrap(); }
    public char yy_lex_char(int i)
    { return yy_lex_dynamic_data.yy_lex_char(i); }
    public int yy_lex_len()
    { return yy_lex_dynamic_data.yy_lex_len(); }
    public string yy_lex_token()
    { return yy_lex_dynamic_data.yy_lex_token(); }

    // From class yy_buffer_loc
    public int yy_buf_colno()
    { return yy_lex_dynamic_data.yy_buf_colno(); }
    public int yy_buf_colno(int yy_new_colno)
    { return yy_lex_dynamic_data.yy_buf_colno(yy_new_colno); }
    public string yy_buf_filename()
    { return yy_lex_dynamic_data.yy_buf_filename(); }
    public string yy_buf_filename(string yy_new_filename)
    { return yy_lex_dynamic_data.yy_buf_filename(yy_new_filename); }
    public int yy_buf_lineno()
    { return yy_lex_dynamic_data.yy_buf_lineno(); }
    public int yy_buf_lineno(int yy_new_lineno)
    { return yy_lex_dynamic_data.yy_buf_lineno(yy_new_lineno); }
    public void yy_buf_newline(int yy_lineno_delta, int yy_start_colno)
    { yy_lex_dynamic_data.yy_buf_newline(yy_lineno_delta, yy_start_colno); }
    public void yy_buf_newline(int yy_lineno_delta)
    { yy_lex_dynamic_data.yy_buf_newline(yy_lineno_delta); }
    public void yy_buf_newline()
    { yy_lex_dynamic_data.yy_buf_newline(); }
    public void yy_buf_loc_init()
    { yy_lex_dynamic_data.yy_buf_loc_init(); }

    // From class yy_loc_print
    public yy_loc_ptr yy_loc_prev()
    { return yy_lex_dynamic_data.yy_loc_prev(); }
    public yy_loc_ptr yy_loc_prev(yy_loc_ptr yy_new_prev)
    { return yy_lex_dynamic_data.yy_loc_prev(yy_new_prev); }
    public bool yy_loc_print_self(yy_err_ptr yy_err_obj_to_print_self_to)
    { return yy_lex_dynamic_data.yy_loc_print_self(yy_err_obj_to_print_self_to); }
    public bool yy_loc_print_self()
    { return yy_lex_dynamic_data.yy_loc_print_self(); }

  } // class yy_lex_dynamic_obj
} // namespace
