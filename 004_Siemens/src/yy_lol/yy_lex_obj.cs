using System.CodeDom.Compiler;

namespace yy_lol
{
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public abstract class yy_lex_obj : yy_const, yy_lex_ptr, yy_buf_ptr, yy_buf_loc_ptr, yy_loc_ptr, yy_loc_print_ptr
    {
        public yy_lex_obj(int yy_new_lex_min_type, int yy_new_lex_max_type, int[] yy_new_lex_cmd, yy_inp_ptr yy_new_this_inp_obj, yy_symtab_ptr yy_new_this_symtab_obj, int[] yy_new_lex_start_state, int yy_new_lex_max_class, int yy_new_lex_class)
        {
            yy_lex_static_part = new yy_lex_static_obj(null, yy_new_lex_min_type, yy_new_lex_max_type, yy_new_lex_max_class, yy_new_lex_cmd, yy_new_lex_start_state);
            yy_lex_dynamic_part = new yy_lex_dynamic_obj(yy_new_this_inp_obj, yy_new_this_symtab_obj, null, false, false, 0, yy_lex_start_state()[yy_new_lex_class], yy_new_lex_class, yy_lex_start_state()[yy_new_lex_class], null);
            if (yy_lex_cur_inp() != null)
            {
                yy_lex_cur_inp().yy_inp_cur_lex(this);
            }
            yy_lex_nterm_lhead(new int[256]);
            if (yy_lex_nterm_lhead() == null)
            {
                yy_err_report(yy_const.yy_err_num_no_memory_);
            }
            yy_lex_rdc_state(new int[256]);
            if (yy_lex_rdc_state() == null)
            {
                yy_err_report(yy_const.yy_err_num_no_memory_);
            }
        }

        public virtual void yy_lex()
        {
            yy_lex_cur_obj(this);
            if (yy_lex_is_done())
            {
                return;
            }
            if (yy_lex_cur_psr() != null)
            {
                yy_lex_cur_psr().yy_psr_rt_create_if_empty();
            }
            while (true)
            {
                yy_lex_engine();
                if (yy_lex_is_done())
                {
                    yy_buf_read(yy_buf_tkn_start());
                    return;
                }
                yy_lex_cur_inp().yy_inp_buf_fill();
            }
        }

        public virtual void yy_lex_abort()
        {
            yy_lex_state(yy_lex_cur_start_state());
            if (yy_lex_cur_psr() != null && !yy_lex_cur_psr().yy_psr_is_done())
            {
                yy_lex_cur_psr().yy_psr_abort();
            }
            yy_lex_quit();
            yy_buf_mark_lhead_read();
        }

        public virtual yy_buf_ptr yy_lex_cur_buf()
        {
            return yy_lex_dynamic_part.yy_lex_cur_buf();
        }

        public virtual yy_buf_ptr yy_lex_cur_buf(yy_buf_ptr yy_new_lex_cur_buf)
        {
            return yy_lex_dynamic_part.yy_lex_cur_buf(yy_new_lex_cur_buf);
        }

        public virtual yy_err_ptr yy_lex_cur_err()
        {
            return yy_lex_cur_inp().yy_inp_cur_err();
        }

        public virtual yy_inp_ptr yy_lex_cur_inp()
        {
            return yy_lex_dynamic_part.yy_lex_cur_inp();
        }

        public virtual yy_inp_ptr yy_lex_cur_inp(yy_inp_ptr yy_new_inp_ptr)
        {
            return yy_lex_dynamic_part.yy_lex_cur_inp(yy_new_inp_ptr);
        }

        public virtual yy_lex_ptr yy_lex_cur_obj()
        {
            return yy_lex_static_part.yy_lex_cur_obj();
        }

        public virtual yy_lex_ptr yy_lex_cur_obj(yy_lex_ptr yy_new_lex_cur_obj)
        {
            return yy_lex_static_part.yy_lex_cur_obj(yy_new_lex_cur_obj);
        }

        public virtual yy_psr_ptr yy_lex_cur_psr()
        {
            return yy_lex_static_part.yy_lex_cur_psr();
        }

        public virtual yy_psr_ptr yy_lex_cur_psr(yy_psr_ptr yy_new_lex_cur_psr)
        {
            return yy_lex_static_part.yy_lex_cur_psr(yy_new_lex_cur_psr);
        }

        public virtual yy_ref_obj yy_lex_cur_rslt()
        {
            return yy_lex_dynamic_part.yy_lex_cur_rslt();
        }

        public virtual yy_ref_obj yy_lex_new_rslt()
        {
            if (yy_lex_dynamic_part.yy_lex_cur_rslt() == null)
            {
                return yy_lex_dynamic_part.yy_lex_cur_rslt(yy_lex_new_rslt1());
            }
            return yy_lex_dynamic_part.yy_lex_cur_rslt();
        }

        public virtual yy_ref_obj yy_lex_new_rslt1()
        {
            return null;
        }

        public virtual yy_symtab_ptr yy_lex_cur_symtab()
        {
            return yy_lex_dynamic_part.yy_lex_cur_symtab();
        }

        public virtual int yy_lex_cur_tkn_count()
        {
            return yy_lex_dynamic_part.yy_lex_cur_tkn_count();
        }

        public virtual int yy_lex_cur_tkn_count(int yy_new_lex_cur_tkn_count)
        {
            return yy_lex_dynamic_part.yy_lex_cur_tkn_count(yy_new_lex_cur_tkn_count);
        }

        public virtual void yy_lex_discard()
        {
            yy_lex_rdc(-3);
        }

        public virtual void yy_lex_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
        {
            if (yy_this_err_obj == null && yy_lex_cur_inp() != null && yy_lex_cur_inp().yy_inp_cur_err() != null)
            {
                yy_this_err_obj = yy_lex_cur_inp().yy_inp_cur_err();
            }
            if (yy_this_err_obj == null)
            {
                yy_this_err_obj = yy_err.yy_err_failsafe_obj();
            }
            if (yy_this_err_obj == null)
            {
                return;
            }
            yy_this_err_obj.yy_err_atomic_start();
            if (yy_dmp_title != null)
            {
                yy_this_err_obj.yy_err_printf("TITLE: %s\n", yy_dmp_title);
            }
            yy_this_err_obj.yy_err_puts("LEXER OBJECT\n");
            yy_this_err_obj.yy_err_printf("\tstate %d     ", yy_lex_state());
            if (yy_lex_cur_psr() != null)
            {
                yy_this_err_obj.yy_err_printf("rdc_type %d     ", yy_lex_cur_psr().yy_psr_rt_type(0));
                yy_this_err_obj.yy_err_printf("result %d     \n\n", yy_lex_cur_psr().yy_psr_rt_int());
            }
            if (yy_lex_cur_inp() != null)
            {
                yy_lex_cur_inp().yy_inp_dmp(yy_this_err_obj, "INPUT OBJECT LINKED TO LEXER OBJECT");
            }
            yy_this_err_obj.yy_err_atomic_end();
        }

        public virtual void yy_lex_dmp(string yy_dmp_title)
        {
            yy_lex_dmp(null, yy_dmp_title);
        }

        public virtual void yy_lex_dmp()
        {
            yy_lex_dmp(null, null);
        }

        public virtual void yy_lex_do_action(int yy_lex_action_index)
        {
        }

        public virtual void yy_lex_engine()
        {
        }

        public virtual int yy_lex_get_opnd(int yy_ix)
        {
            return yy_lex_cmd()[yy_lex_this_cmd() + yy_ix];
        }

        public virtual void yy_lex_ins(string yy_lex_array_to_insert, int yy_lex_array_length)
        {
            yy_buf_ins(yy_lex_array_to_insert, yy_lex_array_length);
            yy_lex_engine();
        }

        public virtual bool yy_lex_is_done()
        {
            return yy_lex_dynamic_part.yy_lex_is_done();
        }

        public virtual bool yy_lex_is_done(bool yy_new_lex_is_done)
        {
            return yy_lex_dynamic_part.yy_lex_is_done(yy_new_lex_is_done);
        }

        public virtual void yy_lex_pause()
        {
            yy_lex_is_done(true);
        }

        public virtual void yy_lex_quit()
        {
            yy_buf_set_eof();
            yy_lex_pause();
        }

        public virtual int yy_lex_rdc()
        {
            return yy_lex_rslt().yy_type();
        }

        public virtual int yy_lex_rdc(int yy_new_lex_rdc)
        {
            return yy_lex_rslt().yy_type(yy_new_lex_rdc);
        }

        public virtual void yy_lex_resume()
        {
            yy_lex_is_done(false);
        }

        public virtual void yy_lex_rewind()
        {
            yy_lex_state(yy_lex_cur_start_state());
            yy_lex_cur_tkn_count(0);
            yy_lex_nterm_lhead_ix(0);
            yy_lex_rdc_ix(0);
            yy_lex_is_done(false);
            yy_lex_error_flag(false);
            yy_lex_discard();
            if (yy_lex_cur_inp() != null)
            {
                yy_lex_cur_inp().yy_inp_rewind();
            }
        }

        public virtual yy_ref_obj yy_lex_rslt()
        {
            if (yy_lex_cur_psr() == null)
            {
                return yy_lex_new_rslt();
            }
            return yy_lex_cur_psr().yy_psr_rt_top();
        }

        public virtual void yy_lex_start(int yy_lex_new_class)
        {
            yy_lex_class(yy_lex_new_class);
            yy_lex_cur_start_state(yy_lex_start_state()[yy_lex_new_class]);
            yy_lex_state(yy_lex_cur_start_state());
        }

        public virtual int yy_lex_rslt_init()
        {
            return 0;
        }

        public virtual int yy_lex_min_type()
        {
            return yy_lex_static_part.yy_lex_min_type();
        }

        public virtual int yy_lex_max_type()
        {
            return yy_lex_static_part.yy_lex_max_type();
        }

        public virtual int yy_lex_max_class()
        {
            return yy_lex_static_part.yy_lex_max_class();
        }

        public virtual int[] yy_lex_cmd()
        {
            return yy_lex_static_part.yy_lex_cmd();
        }

        public virtual int[] yy_lex_start_state()
        {
            return yy_lex_static_part.yy_lex_start_state();
        }

        public virtual string[] yy_lex_opc_tbl()
        {
            return yy_lex_static_part.yy_lex_opc_tbl();
        }

        public virtual bool yy_lex_error_flag()
        {
            return yy_lex_dynamic_part.yy_lex_error_flag();
        }

        public virtual bool yy_lex_error_flag(bool yy_new_lex_error_flag)
        {
            return yy_lex_dynamic_part.yy_lex_error_flag(yy_new_lex_error_flag);
        }

        public virtual int yy_lex_state()
        {
            return yy_lex_dynamic_part.yy_lex_state();
        }

        public virtual int yy_lex_state(int yy_new_lex_state)
        {
            return yy_lex_dynamic_part.yy_lex_state(yy_new_lex_state);
        }

        public virtual int yy_lex_class()
        {
            return yy_lex_dynamic_part.yy_lex_class();
        }

        public virtual int yy_lex_class(int yy_new_lex_class)
        {
            return yy_lex_dynamic_part.yy_lex_class(yy_new_lex_class);
        }

        public virtual int yy_lex_cur_start_state()
        {
            return yy_lex_dynamic_part.yy_lex_cur_start_state();
        }

        public virtual int yy_lex_cur_start_state(int yy_new_lex_cur_start_state)
        {
            return yy_lex_dynamic_part.yy_lex_cur_start_state(yy_new_lex_cur_start_state);
        }

        public virtual int yy_lex_this_cmd()
        {
            return yy_lex_dynamic_part.yy_lex_this_cmd();
        }

        public virtual int yy_lex_this_cmd(int yy_new_lex_this_cmd)
        {
            int num = yy_lex_cmd()[yy_new_lex_this_cmd];
            return yy_lex_dynamic_part.yy_lex_this_cmd(yy_new_lex_this_cmd);
        }

        public virtual bool yy_lex_valid_type(int yy_type)
        {
            return yy_lex_min_type() <= yy_type && yy_type <= yy_lex_max_type();
        }

        public static bool yy_lex_valid_ptr(yy_lex_ptr yy_this_lex)
        {
            return yy_this_lex != null && yy_this_lex.yy_lex_valid_obj();
        }

        public virtual bool yy_lex_valid_obj()
        {
            return true;
        }

        public void yy_lex_chg_prim(int yy_new_state)
        {
            yy_lex_state(yy_new_state);
        }

        public virtual object yy_restore_data(object yy_data_ptr)
        {
            yy_data_ptr = yy_lex_dynamic_part.yy_restore_data(yy_data_ptr);
            return yy_data_ptr;
        }

        public virtual object yy_save_data(object yy_data_ptr)
        {
            yy_data_ptr = yy_lex_dynamic_part.yy_save_data(yy_data_ptr);
            return yy_data_ptr;
        }

        public virtual int yy_sizeof_data()
        {
            return yy_lex_dynamic_part.yy_sizeof_data();
        }

        public void yy_lex_chg_macro(int yy_ix)
        {
            yy_lex_chg_prim(yy_lex_get_opnd(yy_ix));
        }

        public void yy_lex_discard_macro()
        {
            yy_buf_start_tkn();
            yy_lex_state(yy_lex_cur_start_state());
        }

        public void yy_lex_epops_prim(int yy_new_num)
        {
            yy_lex_rdc_ix(yy_lex_rdc_ix() - yy_new_num);
        }

        public void yy_lex_epops_macro(int yy_ix)
        {
            yy_lex_epops_prim(yy_lex_get_opnd(yy_ix));
        }

        public void yy_lex_err_macro()
        {
            char[] lookaheadChars = new char[2];
            yy_lex_cur_psr().yy_psr_error(1);
            lookaheadChars[0] = (char)yy_buf_lhead_char();
            lookaheadChars[1] = '\0';
            yy_err_report(110, lookaheadChars, yy_lex_token());
            if (yy_lex_cur_psr().yy_psr_aborts_on_error())
            {
                yy_lex_abort();
                return;
            }
            yy_lex_cur_psr().yy_psr_rt_type(0, -2);
            yy_lex_cur_psr().yy_psr_engine();
        }

        public void yy_lex_pop_prim(int yy_new_num)
        {
            yy_lex_rdc_ix(yy_lex_rdc_ix() - yy_new_num);
            yy_lex_state(yy_lex_rdc_state()[yy_lex_rdc_ix() + 1]);
        }

        public void yy_lex_pop_macro(int yy_ix)
        {
            yy_lex_pop_prim(yy_lex_get_opnd(yy_ix));
        }

        public void yy_lex_push_macro()
        {
            yy_lex_valid_rdc_ix();
            yy_lex_rdc_ix(yy_lex_rdc_ix() + 1);
            yy_lex_rdc_state()[yy_lex_rdc_ix()] = yy_lex_state();
        }

        public void yy_lex_valid_rdc_ix()
        {
        }

        public void yy_lex_quick_rdc_macro()
        {
            yy_lex_cur_psr().yy_psr_engine();
            yy_buf_start_tkn();
            yy_lex_cur_psr().yy_psr_rt_int(yy_lex_rslt_init());
            yy_lex_state(yy_lex_cur_start_state());
        }

        public void yy_lex_rdc_macro()
        {
            if (yy_lex_cur_psr().yy_psr_rt_type(0) != -3)
            {
                yy_lex_cur_psr().yy_psr_engine();
            }
            yy_buf_start_tkn();
            yy_lex_cur_psr().yy_psr_rt_int(yy_lex_rslt_init());
            yy_lex_state(yy_lex_cur_start_state());
        }

        public void yy_lex_rdc_nterm_macro()
        {
            yy_lex_state(yy_lex_rdc_state()[yy_lex_rdc_ix()]);
            yy_lex_valid_rdc_ix();
            yy_lex_rdc_ix(yy_lex_rdc_ix() - 1);
            yy_lex_nterm_lhead()[yy_lex_nterm_lhead_ix()] = yy_buf_lhead_char();
            yy_lex_nterm_lhead_ix(yy_lex_nterm_lhead_ix() + 1);
            yy_buf_mark_nterm_lhead();
            yy_buf_lhead_char(yy_lex_cur_psr().yy_psr_rt_type(0));
        }

        public void yy_lex_shf_nterm_macro()
        {
            yy_lex_nterm_lhead_ix(yy_lex_nterm_lhead_ix() - 1);
            yy_buf_lhead_char(yy_lex_nterm_lhead()[yy_lex_nterm_lhead_ix()]);
            if (yy_lex_nterm_lhead_ix() == 0)
            {
                yy_buf_mark_nterm_read();
            }
        }

        public void yy_lex_type_prim(int yy_new_type)
        {
            yy_lex_cur_psr().yy_psr_rt_type(0, yy_new_type);
        }

        public void yy_lex_type_macro(int yy_ix)
        {
            yy_lex_type_prim(yy_lex_get_opnd(yy_ix));
        }

        public virtual bool yy_err_report(int yy_err_num, params object[] yy_err_args)
        {
            if (yy_lex_cur_inp() == null)
            {
                return false;
            }
            if (yy_lex_cur_inp().yy_inp_cur_err() == null)
            {
                return false;
            }
            return ((yy_err_report_ptr)yy_lex_cur_inp().yy_inp_cur_err()).yy_err_vreport(yy_err_num, yy_err_args);
        }

        public virtual bool yy_inp_attached()
        {
            return yy_lex_cur_inp().yy_inp_attached();
        }

        public virtual bool yy_inp_close(bool yy_free_it)
        {
            return yy_lex_cur_inp().yy_inp_close(yy_free_it);
        }

        public virtual string yy_inp_filename()
        {
            return yy_lex_cur_inp().yy_inp_filename();
        }

        public virtual bool yy_inp_not_attached()
        {
            return yy_lex_cur_inp().yy_inp_not_attached();
        }

        public virtual yy_inp_ptr yy_inp_prev_ptr()
        {
            return yy_lex_cur_inp().yy_inp_prev_ptr();
        }

        public virtual void yy_inp_rewind()
        {
            yy_lex_cur_inp().yy_inp_rewind();
        }

        public virtual void yy_psr_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
        {
            if (yy_lex_cur_psr() != null)
            {
                yy_lex_cur_psr().yy_psr_dmp(yy_this_err_obj, yy_dmp_title);
                return;
            }
            string dumpTitle = null;
            string noParserSuffix = " (no parser)";
            dumpTitle = yy_dmp_title + noParserSuffix;
            yy_lex_dmp(yy_this_err_obj, dumpTitle);
        }

        public virtual void yy_psr_dmp(string yy_dmp_title)
        {
            yy_psr_dmp(null, yy_dmp_title);
        }

        public virtual void yy_psr_dmp()
        {
            yy_psr_dmp(null, null);
        }

        public virtual yy_sym_ptr yy_symtab_lookup_kw(string yy_text_ptr, int yy_len, int yy_type)
        {
            return yy_lex_cur_symtab().yy_symtab_lookup_kw(yy_text_ptr, yy_len, yy_type);
        }

        public virtual yy_sym_ptr yy_symtab_lookup(string yy_text_ptr, int yy_len, int yy_type)
        {
            return yy_lex_cur_symtab().yy_symtab_lookup(yy_text_ptr, yy_len, yy_type);
        }

        public virtual yy_sym_ptr yy_symtab_lookup_only(string yy_text_ptr, int yy_len, int yy_type)
        {
            return yy_lex_cur_symtab().yy_symtab_lookup_only(yy_text_ptr, yy_len, yy_type);
        }

        public virtual yy_sym_ptr yy_symtab_lookup_only_kw(string yy_text_ptr, int yy_len, int yy_type)
        {
            return yy_lex_cur_symtab().yy_symtab_lookup_only_kw(yy_text_ptr, yy_len, yy_type);
        }

        public virtual bool yy_symtab_remove_sym(yy_sym_ptr sy_ptr)
        {
            return yy_lex_cur_symtab().yy_symtab_remove_sym(sy_ptr);
        }

        public virtual int[] yy_lex_nterm_lhead()
        {
            return yy_lex_dynamic_part.yy_lex_nterm_lhead();
        }

        public virtual int[] yy_lex_nterm_lhead(int[] yy_new_lex_nterm_lhead)
        {
            return yy_lex_dynamic_part.yy_lex_nterm_lhead(yy_new_lex_nterm_lhead);
        }

        public virtual int[] yy_lex_rdc_state()
        {
            return yy_lex_dynamic_part.yy_lex_rdc_state();
        }

        public virtual int[] yy_lex_rdc_state(int[] yy_new_lex_rdc_state)
        {
            return yy_lex_dynamic_part.yy_lex_rdc_state(yy_new_lex_rdc_state);
        }

        public virtual int yy_lex_nterm_lhead_ix()
        {
            return yy_lex_dynamic_part.yy_lex_nterm_lhead_ix();
        }

        public virtual int yy_lex_nterm_lhead_ix(int yy_new_lex_nterm_lhead_ix)
        {
            return yy_lex_dynamic_part.yy_lex_nterm_lhead_ix(yy_new_lex_nterm_lhead_ix);
        }

        public virtual int yy_lex_rdc_ix()
        {
            return yy_lex_dynamic_part.yy_lex_rdc_ix();
        }

        public virtual int yy_lex_rdc_ix(int yy_new_lex_rdc_ix)
        {
            return yy_lex_dynamic_part.yy_lex_rdc_ix(yy_new_lex_rdc_ix);
        }

        public void yy_buf_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
        {
            yy_lex_dynamic_part.yy_buf_dmp(yy_this_err_obj, yy_dmp_title);
        }

        public int yy_buf_end()
        {
            return yy_lex_dynamic_part.yy_buf_end();
        }

        public int yy_buf_end(int yy_new_end)
        {
            return yy_lex_dynamic_part.yy_buf_end(yy_new_end);
        }

        public bool yy_buf_eof_read()
        {
            return yy_lex_dynamic_part.yy_buf_eof_read();
        }

        public bool yy_buf_eof_read(bool yy_new_eof_read)
        {
            return yy_lex_dynamic_part.yy_buf_eof_read(yy_new_eof_read);
        }

        public void yy_buf_extend()
        {
            yy_lex_dynamic_part.yy_buf_extend();
        }

        public void yy_buf_extend(int yy_extend_buf_by)
        {
            yy_lex_dynamic_part.yy_buf_extend(yy_extend_buf_by);
        }

        public void yy_buf_ins(string yy_new_array_to_insert, int yy_new_array_length)
        {
            yy_lex_dynamic_part.yy_buf_ins(yy_new_array_to_insert, yy_new_array_length);
        }

        public void yy_buf_init()
        {
            yy_lex_dynamic_part.yy_buf_init();
        }

        public int yy_buf_lhead_char()
        {
            return yy_lex_dynamic_part.yy_buf_lhead_char();
        }

        public int yy_buf_lhead_char(int yy_new_buf_lhead_char)
        {
            return yy_lex_dynamic_part.yy_buf_lhead_char(yy_new_buf_lhead_char);
        }

        public bool yy_buf_lhead_to_read()
        {
            return yy_lex_dynamic_part.yy_buf_lhead_to_read();
        }

        public bool yy_buf_lhead_unread()
        {
            return yy_lex_dynamic_part.yy_buf_lhead_unread();
        }

        public void yy_buf_mark_lhead_read()
        {
            yy_lex_dynamic_part.yy_buf_mark_lhead_read();
        }

        public void yy_buf_mark_nterm_lhead()
        {
            yy_lex_dynamic_part.yy_buf_mark_nterm_lhead();
        }

        public void yy_buf_mark_nterm_read()
        {
            yy_lex_dynamic_part.yy_buf_mark_nterm_read();
        }

        public int yy_buf_offset(int yy_buf_char, bool adjust_for_newlines)
        {
            return yy_lex_dynamic_part.yy_buf_offset(yy_buf_char, adjust_for_newlines);
        }

        public int yy_buf_offset(int yy_buf_char)
        {
            return yy_lex_dynamic_part.yy_buf_offset(yy_buf_char);
        }

        public int yy_buf_offset()
        {
            return yy_lex_dynamic_part.yy_buf_offset();
        }

        public int yy_buf_read()
        {
            return yy_lex_dynamic_part.yy_buf_read();
        }

        public int yy_buf_read(int yy_new_read)
        {
            return yy_lex_dynamic_part.yy_buf_read(yy_new_read);
        }

        public void yy_buf_read_eof_lhead()
        {
            yy_lex_dynamic_part.yy_buf_read_eof_lhead();
        }

        public void yy_buf_read_lhead()
        {
            yy_lex_dynamic_part.yy_buf_read_lhead();
        }

        public void yy_buf_reset()
        {
            yy_lex_dynamic_part.yy_buf_reset();
        }

        public void yy_buf_set_eof()
        {
            yy_lex_dynamic_part.yy_buf_set_eof();
        }

        public int yy_buf_size()
        {
            return yy_lex_dynamic_part.yy_buf_size();
        }

        public int yy_buf_size(int yy_new_size)
        {
            return yy_lex_dynamic_part.yy_buf_size(yy_new_size);
        }

        public char[] yy_buf_start()
        {
            return yy_lex_dynamic_part.yy_buf_start();
        }

        public char[] yy_buf_start(char[] yy_new_start)
        {
            return yy_lex_dynamic_part.yy_buf_start(yy_new_start);
        }

        public void yy_buf_start_tkn()
        {
            yy_lex_dynamic_part.yy_buf_start_tkn();
        }

        public int yy_buf_tkn_end()
        {
            return yy_lex_dynamic_part.yy_buf_tkn_end();
        }

        public int yy_buf_tkn_end(int yy_new_tkn_end)
        {
            return yy_lex_dynamic_part.yy_buf_tkn_end(yy_new_tkn_end);
        }

        public int yy_buf_tkn_start()
        {
            return yy_lex_dynamic_part.yy_buf_tkn_start();
        }

        public int yy_buf_tkn_start(int yy_new_tkn_start)
        {
            return yy_lex_dynamic_part.yy_buf_tkn_start(yy_new_tkn_start);
        }

        public int yy_buf_unread_len()
        {
            return yy_lex_dynamic_part.yy_buf_unread_len();
        }

        public void yy_buf_wrap()
        {
            yy_lex_dynamic_part.yy_buf_wrap();
        }

        public char yy_lex_char(int i)
        {
            return yy_lex_dynamic_part.yy_lex_char(i);
        }

        public int yy_lex_len()
        {
            return yy_lex_dynamic_part.yy_lex_len();
        }

        public string yy_lex_token()
        {
            return yy_lex_dynamic_part.yy_lex_token();
        }

        public int yy_buf_colno()
        {
            return yy_lex_dynamic_part.yy_buf_colno();
        }

        public int yy_buf_colno(int yy_new_colno)
        {
            return yy_lex_dynamic_part.yy_buf_colno(yy_new_colno);
        }

        public string yy_buf_filename()
        {
            return yy_lex_dynamic_part.yy_buf_filename();
        }

        public string yy_buf_filename(string yy_new_filename)
        {
            return yy_lex_dynamic_part.yy_buf_filename(yy_new_filename);
        }

        public int yy_buf_lineno()
        {
            return yy_lex_dynamic_part.yy_buf_lineno();
        }

        public int yy_buf_lineno(int yy_new_lineno)
        {
            return yy_lex_dynamic_part.yy_buf_lineno(yy_new_lineno);
        }

        public int yy_cur_lineno()
        {
            return yy_lex_dynamic_part.yy_buf_lineno();
        }

        public int yy_cur_lineno(int yy_new_lineno)
        {
            return yy_lex_dynamic_part.yy_buf_lineno(yy_new_lineno);
        }

        public void yy_buf_newline(int yy_lineno_delta, int yy_start_colno)
        {
            yy_lex_dynamic_part.yy_buf_newline(yy_lineno_delta, yy_start_colno);
        }

        public void yy_buf_newline(int yy_lineno_delta)
        {
            yy_lex_dynamic_part.yy_buf_newline(yy_lineno_delta);
        }

        public void yy_buf_newline()
        {
            yy_lex_dynamic_part.yy_buf_newline();
        }

        public void yy_buf_loc_init()
        {
            yy_lex_dynamic_part.yy_buf_loc_init();
        }

        public yy_loc_ptr yy_loc_prev()
        {
            return yy_lex_dynamic_part.yy_loc_prev();
        }

        public yy_loc_ptr yy_loc_prev(yy_loc_ptr yy_new_prev)
        {
            return yy_lex_dynamic_part.yy_loc_prev(yy_new_prev);
        }

        public bool yy_loc_print_self(yy_err_ptr yy_err_obj_to_print_self_to)
        {
            return yy_lex_dynamic_part.yy_loc_print_self(yy_err_obj_to_print_self_to);
        }

        public bool yy_loc_print_self()
        {
            return yy_lex_dynamic_part.yy_loc_print_self();
        }

        protected yy_lex_static_obj yy_lex_static_part;

        protected yy_lex_dynamic_obj yy_lex_dynamic_part;
    }
}
