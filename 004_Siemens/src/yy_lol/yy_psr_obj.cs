using System;
using System.CodeDom.Compiler;
using yy_lol;

namespace yy_lol
{
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public abstract class yy_psr_obj : yy_ref_factory_obj, 
        yy_psr_ptr, 
        yy_ref_factory_ptr, 
        yy_ref_access_ptr, 
        yy_ref_memento_ptr, 
        yy_ref_dl_ptr
    {
        // The backtracking modes and stack states the dumps name, as yy_const numbers them.
        private const int psr_no_bktrk = yy_const.yy_psr_no_bktrk_;
        private const int psr_bktrk_ins = yy_const.yy_psr_ins_bktrk_;
        private const int psr_bktrk_read = yy_const.yy_psr_read_bktrk_;
        private const int psr_bktrk_copy = yy_const.yy_psr_copy_bktrk_;
        private const int psr_bktrk_done = yy_const.yy_psr_done_bktrk_;
        private const int stack_both_empty = yy_const.yy_psr_stack_left_and_rt_empty_;
        private const int stack_rt_empty = yy_const.yy_psr_stack_rt_empty_;
        private const int stack_left_rt_joined = yy_const.yy_psr_stack_left_and_rt_joined_;
        private const int stack_left_rt_split = yy_const.yy_psr_stack_left_and_rt_split_;

        protected yy_psr_obj_static yy_psr_static_part;
        protected yy_psr_obj_dynamic yy_psr_dynamic_part;
        protected yy_psr_stack_obj yy_psr_stack_part;
        protected yy_psr_rdc_stack_obj yy_psr_rdc_stack_part;
        protected yy_psr_bktrk_queue_obj yy_psr_bktrk_queue_part;
        protected yy_psr_bktrk_stack_obj yy_psr_bktrk_stack_part;
        protected static yy_psr_ptr yy_psr_last_obj_ptr;

        public yy_psr_obj(bool yy_new_psr_abort_on_error, 
            bool yy_new_psr_dl_ign, 
            int yy_new_psr_min_type, 
            int yy_new_psr_max_type,
            int yy_new_psr_tkn_max_type,
            yy_lex_ptr yy_new_lex_obj,
            int yy_new_psr_num_states, 
            int[] yy_new_psr_cmd, 
            int[] yy_new_syna,
            string[] yy_new_spelling_tbl,
            yy_psr_start_state_tbl[] yy_new_psr_start_state,
            int[] yy_new_psr_last_start, 
            yy_ref_factory_ptr yy_new_ref_factory, 
            int yy_new_psr_max_class, 
            int yy_new_psr_left_max, 
            int yy_new_psr_rt_max, 
            int yy_new_psr_rdc_max, 
            int yy_new_psr_bktrk_max, 
            int yy_new_psr_bktrk_stack_max)
        {
          this.yy_psr_static_part = new
            yy_psr_obj_static(yy_new_lex_obj, yy_new_psr_min_type, 
            yy_new_psr_max_type, yy_new_psr_tkn_max_type, yy_new_psr_num_states, 
            yy_new_psr_max_class, yy_new_psr_cmd, yy_new_syna, yy_new_psr_last_start, 
            yy_new_psr_start_state, yy_new_spelling_tbl);
          this.yy_psr_dynamic_part = new yy_psr_obj_dynamic(yy_new_psr_abort_on_error, 
            yy_new_psr_dl_ign);
          this.yy_psr_stack_part = new
            yy_psr_stack_obj(this.yy_psr_ref_factory(yy_new_ref_factory), yy_new_psr_left_max);
          this.yy_psr_rdc_stack_part = new
            yy_psr_rdc_stack_obj(this.yy_psr_ref_factory(yy_new_ref_factory), yy_new_psr_rdc_max);
          this.yy_psr_bktrk_queue_part = new
            yy_psr_bktrk_queue_obj(this.yy_psr_ref_factory(yy_new_ref_factory), yy_new_psr_bktrk_max);
          this.yy_psr_bktrk_stack_part = new
            yy_psr_bktrk_stack_obj(yy_new_psr_bktrk_stack_max);
          yy_psr_last_obj_ptr = this;
          if (this.yy_psr_cur_lex() != null) this.yy_psr_cur_lex().yy_lex_cur_psr(this);
        }

        public void yy_finish_ctor()
        {
            this.yy_psr_stack_part.yy_finish_ctor();
            this.yy_psr_rdc_stack_part.yy_finish_ctor();
            this.yy_psr_bktrk_queue_part.yy_finish_ctor();
        }

        public virtual void yy_psr_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
        {
            int yy_dmp_ix;
            int yy_dmp_rdc_ix;
            int yy_dmp_rdc_state;
            int yy_dmp_rdc_value;

            if (yy_this_err_obj == null && 
                this.yy_psr_cur_lex() != null && 
                this.yy_psr_cur_lex().yy_lex_cur_inp() != null && 
                this.yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err() != null)
                yy_this_err_obj = this.yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err();
            if (yy_this_err_obj == null) yy_this_err_obj = yy_err.yy_err_failsafe_obj();
            if (yy_this_err_obj == null) return;
            yy_this_err_obj.yy_err_atomic_start();
            if (yy_dmp_title != null) yy_this_err_obj.yy_err_printf("TITLE: %s\n", yy_dmp_title);
            yy_this_err_obj.yy_err_puts("Contents of the PARSER STACK\n");
            yy_this_err_obj.yy_err_printf("    state %d", this.yy_psr_state());
            switch (this.yy_psr_bktrk_mode())
            {
                default:
                yy_this_err_obj.yy_err_printf("\tbktrk mode %d invalid\n", this.yy_psr_bktrk_mode());
                break;

                case (int)psr_no_bktrk: // no_bktrk
                    yy_this_err_obj.yy_err_printf("\tno bktrk\n");
                break;

                case (int)psr_bktrk_ins: // bktrk_ins
                    yy_this_err_obj.yy_err_printf("\tbktrk ins\n");
                break;

                case (int)psr_bktrk_copy: // bktrk_copy
                    yy_this_err_obj.yy_err_printf("\tbktrk copy\n");
                break;

                case (int)psr_bktrk_read: // bktrk_read
                    yy_this_err_obj.yy_err_printf("\tbktrk read\n");
                break;

                case (int)psr_bktrk_done: // bktrk_done
                    yy_this_err_obj.yy_err_printf("\tbktrk done\n");
                break;
            }
            yy_dmp_rdc_ix = 0;
            if (0 < this.yy_psr_left_entries())
            {
                yy_this_err_obj.yy_err_printf("    left[0..%d]\n", this.yy_psr_left_entries());
                for (yy_dmp_ix = 0; yy_dmp_ix <= this.yy_psr_left_entries(); yy_dmp_ix++)
                {
                    while (yy_dmp_rdc_ix <= this.yy_psr_rdc_stack_entries() &&
                        this.yy_psr_rdc_start(this.yy_psr_rdc_stack_entries() - yy_dmp_rdc_ix) == yy_dmp_ix)
                    {
                        yy_dmp_rdc_value = this.yy_psr_rdc_stack_entries() - yy_dmp_rdc_ix;
                        yy_dmp_rdc_state = this.yy_psr_rdc_state(yy_dmp_rdc_value);
                        yy_dmp_rdc_value = this.yy_psr_rslt_int(yy_dmp_rdc_value);
                        yy_this_err_obj.yy_err_printf("\tstart[%d] state %d value %d\n", yy_dmp_rdc_ix, yy_dmp_rdc_state, yy_dmp_rdc_value);
                        yy_dmp_rdc_ix++;
                    }
                    if (yy_dmp_ix == this.yy_psr_left_entries())
                        yy_this_err_obj.yy_err_printf("\tafter end:\n");
                    if (this.yy_psr_valid_type(this.yy_psr_left_type(yy_dmp_ix)))
                        yy_this_err_obj.yy_err_printf("\t    %s (%d) ", this.yy_psr_spelling_tbl()[this.yy_psr_left_type(yy_dmp_ix) - this.yy_psr_min_type()],
                            this.yy_psr_left_type(yy_dmp_ix));
                    else
                        yy_this_err_obj.yy_err_printf("\t    invalid type %d ", this.yy_psr_left_type(yy_dmp_ix));
                    yy_this_err_obj.yy_err_printf("%d\n", this.yy_psr_left_int(yy_dmp_ix));
                }
                yy_this_err_obj.yy_err_puts("\n");
            }
            if (yy_dmp_rdc_ix <= this.yy_psr_rdc_stack_entries())
            {
                yy_this_err_obj.yy_err_printf("    rdc[%d..%d]\n", yy_dmp_rdc_ix, this.yy_psr_rdc_stack_entries());
                for (/* yy_dmp_rdc_ix was set earlier */; yy_dmp_rdc_ix <= this.yy_psr_rdc_stack_entries(); yy_dmp_rdc_ix++)
                {
                    yy_dmp_rdc_value = this.yy_psr_rdc_stack_entries() - yy_dmp_rdc_ix;
                    yy_dmp_rdc_state = this.yy_psr_rdc_start(yy_dmp_rdc_value);
                    yy_dmp_ix = this.yy_psr_rdc_state(yy_dmp_rdc_value);
                    yy_dmp_rdc_value = this.yy_psr_rslt_int(yy_dmp_rdc_value);
                    yy_this_err_obj.yy_err_printf("\t[%d] start %d state %d value %d\n", yy_dmp_rdc_ix, yy_dmp_rdc_state, yy_dmp_ix, yy_dmp_rdc_value);
                }
                yy_this_err_obj.yy_err_puts("\n");
            }
            if (0 < this.yy_psr_rt_entries())
            {
                yy_this_err_obj.yy_err_printf("    rt[%d..0]", this.yy_psr_rt_entries());
                switch (this.yy_psr_stack_layout())
                {
                    default:
                    yy_this_err_obj.yy_err_printf("\tstack layout %d invalid\n", this.yy_psr_stack_layout());
                    break;

                    case (int)stack_both_empty: // both_empty
                        yy_this_err_obj.yy_err_printf("\tleft and rt empty\n");
                    break;

                    case (int)stack_rt_empty: // rt_empty
                        yy_this_err_obj.yy_err_printf("\trt empty\n");
                    break;

                    case (int)stack_left_rt_joined: // left_rt_joined
                        yy_this_err_obj.yy_err_printf("\tleft and rt joined\n");
                    break;

                    case (int)stack_left_rt_split: // left_rt_split
                        yy_this_err_obj.yy_err_printf("\tleft and rt split\n");
                    break;
                }
                for (yy_dmp_ix = this.yy_psr_rt_entries() - 1; true; yy_dmp_ix--)
                {
                    if (this.yy_psr_valid_type(this.yy_psr_rt_type(yy_dmp_ix)))
                        yy_this_err_obj.yy_err_printf("\t    %s (%d) ", this.yy_psr_spelling_tbl()[this.yy_psr_rt_type(yy_dmp_ix) - this.yy_psr_min_type()],
                            this.yy_psr_rt_type(yy_dmp_ix));
                    else
                        yy_this_err_obj.yy_err_printf("\t    invalid type %d ", this.yy_psr_rt_type(yy_dmp_ix));
                    yy_this_err_obj.yy_err_printf("%d\n", this.yy_psr_rt_int(yy_dmp_ix));
                    if (yy_dmp_ix <= 0) break;
                }
                yy_this_err_obj.yy_err_puts("\n");
            }
            switch (this.yy_psr_bktrk_mode())
            {
                case (int)psr_no_bktrk: // no_bktrk
                    break;

                default:
                    yy_dmp_rdc_ix = 0;
                    if (0 < this.yy_psr_bktrk_queue_entries())
                    {
                        yy_this_err_obj.yy_err_printf("    bktrk[0..%d..%d]\n", this.yy_psr_bktrk_queue_read_ix(), this.yy_psr_bktrk_queue_entries());
                        for (yy_dmp_ix = 0; yy_dmp_ix < this.yy_psr_bktrk_queue_entries(); yy_dmp_ix++)
                        {
                            if (yy_dmp_rdc_ix < this.yy_psr_bktrk_stack_entries() &&
                                this.yy_psr_bktrk_start(yy_dmp_rdc_ix) == yy_dmp_ix)
                            {
                                for (; yy_dmp_rdc_ix < this.yy_psr_bktrk_stack_entries() &&
                                    this.yy_psr_bktrk_start(yy_dmp_rdc_ix) == yy_dmp_ix; yy_dmp_rdc_ix++)
                                    yy_this_err_obj.yy_err_printf("\tstart[%d]:\n", yy_dmp_rdc_ix);
                            }
                            else if (yy_dmp_ix == this.yy_psr_bktrk_queue_entries())
                                yy_this_err_obj.yy_err_printf("\tafter end:\n");
                            if (this.yy_psr_valid_type(this.yy_psr_bktrk_queue_type(yy_dmp_ix)))
                                yy_this_err_obj.yy_err_printf("\t    %s (%d) ", this.yy_psr_spelling_tbl()[this.yy_psr_bktrk_queue_type(yy_dmp_ix) - this.yy_psr_min_type()],
                                    this.yy_psr_bktrk_queue_type(yy_dmp_ix));
                            else
                                yy_this_err_obj.yy_err_printf("\t    invalid type %d ", this.yy_psr_bktrk_queue_type(yy_dmp_ix));
                            yy_this_err_obj.yy_err_printf("%d\n", this.yy_psr_bktrk_queue_int(yy_dmp_ix));
                        }
                        yy_this_err_obj.yy_err_puts("\n");
                    }
                    if (yy_dmp_rdc_ix < this.yy_psr_bktrk_stack_entries())
                    {
                        yy_this_err_obj.yy_err_printf("    bktrk stack[%d..%d]\n", yy_dmp_rdc_ix, this.yy_psr_bktrk_stack_entries());
                        for (/* yy_dmp_rdc_ix was set earlier */; yy_dmp_rdc_ix < this.yy_psr_bktrk_stack_entries(); yy_dmp_rdc_ix++)
                        {
                            yy_this_err_obj.yy_err_printf("\tstart[%d]: %d\n", yy_dmp_rdc_ix, this.yy_psr_bktrk_start(yy_dmp_rdc_ix));
                        }
                        yy_this_err_obj.yy_err_puts("\n");
                    }
                    break;
            }
            if (this.yy_psr_cur_lex() != null)
                this.yy_psr_cur_lex().yy_lex_dmp(yy_this_err_obj, null);
            yy_this_err_obj.yy_err_atomic_end();
        }

        public virtual bool yy_psr_err()
        {
            this.yy_psr_error_set();
            this.yy_psr_err_report();
            if (this.yy_psr_err_abort()) return true;
            this.yy_psr_err_sync(this.yy_psr_rt_type(), false);
            this.yy_psr_err_sync(this.yy_psr_rt_type(), true);
            return false;
        }

        public virtual bool yy_psr_err_abort()
        {
            if (!this.yy_psr_aborts_on_error()) return false;
            this.yy_psr_abort();
            this.yy_psr_rt_create_if_empty();
            this.yy_psr_err_sync(this.yy_psr_rt_type(), false);
            return true;
        }

        public virtual bool yy_psr_err_report()
        {
            yy_err_atomic_start();
            bool ret_val = yy_err_report(100, this.yy_psr_cur_lex().yy_lex_token());
            if (ret_val)
            {
                yy_psr_display_expected();
                yy_psr_display_syntax_assists();
            }
            this.yy_err_atomic_end();
            return ret_val;
        }

        public virtual Object yy_restore_data(Object yy_data_ptr)
        {
            yy_data_ptr = yy_psr_dynamic_part.yy_restore_data(yy_data_ptr);
            yy_data_ptr = yy_psr_stack_part.yy_restore_data(yy_data_ptr);
            yy_data_ptr = yy_psr_rdc_stack_part.yy_restore_data(yy_data_ptr);
            yy_data_ptr = yy_psr_bktrk_stack_part.yy_restore_data(yy_data_ptr);
            return yy_psr_bktrk_queue_part.yy_restore_data(yy_data_ptr);
        }

        public virtual Object yy_save_data(Object yy_data_ptr)
        {
            yy_data_ptr = yy_psr_dynamic_part.yy_save_data(yy_data_ptr);
            yy_data_ptr = yy_psr_stack_part.yy_save_data(yy_data_ptr);
            yy_data_ptr = yy_psr_rdc_stack_part.yy_save_data(yy_data_ptr);
            yy_data_ptr = yy_psr_bktrk_stack_part.yy_save_data(yy_data_ptr);
            return yy_psr_bktrk_queue_part.yy_save_data(yy_data_ptr);
        }

        public virtual int yy_sizeof_data()
        {
            int yy_new_data_size = yy_psr_dynamic_part.yy_sizeof_data();
            yy_new_data_size += yy_psr_stack_part.yy_sizeof_data();
            yy_new_data_size += yy_psr_rdc_stack_part.yy_sizeof_data();
            yy_new_data_size += yy_psr_bktrk_stack_part.yy_sizeof_data();
            yy_new_data_size += yy_psr_bktrk_queue_part.yy_sizeof_data();
            return yy_new_data_size;
        }

        public abstract void yy_psr_engine();

        public void yy_psr_start(int yy_psr_new_class, int yy_psr_new_start)
        {
            int yy_search_left_ix;
            int yy_search_right_ix;

            this.yy_psr_class(yy_psr_new_class);
            this.yy_psr_start_sym(yy_psr_new_start);
            if (yy_psr_new_start == 0) /* default */
            {
                if (yy_psr_new_class == 0)
                    this.yy_psr_cur_start_state(this.yy_psr_start_state()[0].yy_psr_state);
                else
                    this.yy_psr_cur_start_state(this.yy_psr_start_state()[this.yy_psr_last_start()[yy_psr_new_class - 1] + 1].yy_psr_state);
            }
            else
            {
                if (yy_psr_new_class == 0)
                {
                    yy_search_left_ix = 0;
                    yy_search_right_ix = this.yy_psr_last_start()[0];
                }
                else
                {
                    yy_search_left_ix = this.yy_psr_last_start()[yy_psr_new_class - 1] + 1;
                    yy_search_right_ix = this.yy_psr_last_start()[yy_psr_new_class];
                }
                for (/* yy_search_left_ix set in the class change */;
                    yy_search_left_ix <= yy_search_right_ix;
                    yy_search_left_ix++)
                {
                    if (yy_psr_new_start == this.yy_psr_start_state()[yy_search_left_ix].yy_psr_sym)
                        break;
                }
                this.yy_psr_cur_start_state(this.yy_psr_start_state()[yy_search_left_ix].yy_psr_state);
            }
            this.yy_psr_state(this.yy_psr_cur_start_state());
            this.yy_psr_set_rdc_state(this.yy_psr_state());
        }

        public virtual bool yy_psr_valid_obj()
        {
            return true;
        }

        public override bool yy_ref_dl_ign()
        {
            return this.yy_psr_dynamic_part.yy_psr_dl_ign();
        }

        public override bool yy_ref_dl_ign(bool yy_new_psr_stack_dl_ign)
        {
            return this.yy_psr_dynamic_part.yy_psr_dl_ign(yy_new_psr_stack_dl_ign);
        }

        public override void yy_ref_dl_rslt_if_eq(Object yy_psr_rslt_to_dl)
        {
            if (this.yy_psr_rslt_ptr(0) == yy_psr_rslt_to_dl)
                this.yy_psr_rslt_ptr(0, 0);
        }

        public bool yy_err_report(int yy_err_num, params Object[] yy_err_args)
        {
            bool yy_ret_val;
            yy_err_ptr yy_err_obj;

            if (yy_psr_cur_lex() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err() != null)
                yy_err_obj = yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err();
            else
                yy_err_obj = null;
            if (yy_err_obj == null) yy_err_obj = yy_err.yy_err_failsafe_obj();
            if (yy_err_obj == null) return false;
            yy_ret_val = ((yy_err_report_ptr)yy_err_obj).yy_err_vreport(yy_err_num, yy_err_args);
            return yy_ret_val;
        }

        public bool yy_err_printf(string yy_err_fmt, params Object[] yy_err_args)
        {
            bool yy_ret_val;
            yy_err_ptr yy_err_obj;

            if (yy_psr_cur_lex() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err() != null)
                yy_err_obj = yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err();
            else
                yy_err_obj = null;
            if (yy_err_obj == null) yy_err_obj = yy_err.yy_err_failsafe_obj();
            if (yy_err_obj == null) return false;
            yy_ret_val = ((yy_err_printf_ptr)yy_err_obj).yy_err_vprintf(yy_err_fmt, yy_err_args);
            return yy_ret_val;
        }

        public int yy_err_puts(string yy_text)
        {
            int yy_ret_val;
            yy_err_ptr yy_err_obj;

            if (yy_psr_cur_lex() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err() != null)
                yy_err_obj = yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err();
            else
                yy_err_obj = null;
            if (yy_err_obj == null) yy_err_obj = yy_err.yy_err_failsafe_obj();
            if (yy_err_obj == null) return 0;
            yy_ret_val = yy_err_obj.yy_err_puts(yy_text);
            return yy_ret_val;
        }

        public int yy_err_syntax_assist(int yy_syna_num)
        {
            int yy_ret_val;
            yy_err_ptr yy_err_obj;

            if (yy_psr_cur_lex() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err() != null)
                yy_err_obj = yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err();
            else
                yy_err_obj = null;
            if (yy_err_obj == null) yy_err_obj = yy_err.yy_err_failsafe_obj();
            if (yy_err_obj == null) return 0;
            yy_ret_val = yy_err_obj.yy_err_syntax_assist(yy_syna_num);
            return yy_ret_val;
        }

        public void yy_err_atomic_start()
        {
            yy_err_ptr yy_err_obj;

            if (this.yy_psr_cur_lex() != null && 
                this.yy_psr_cur_lex().yy_lex_cur_inp() != null && 
                this.yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err() != null)
                yy_err_obj = this.yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err();
            else
                yy_err_obj = null;
            if (yy_err_obj == null) yy_err_obj = yy_err.yy_err_failsafe_obj();
            if (yy_err_obj == null) return;
            yy_err_obj.yy_err_atomic_start();
        }

        public void yy_err_atomic_end()
        {
            yy_err_ptr yy_err_obj;

            if (this.yy_psr_cur_lex() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp() != null && 
                yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err() != null)
                yy_err_obj = yy_psr_cur_lex().yy_lex_cur_inp().yy_inp_cur_err();
            else
                yy_err_obj = null;
            if (yy_err_obj == null) yy_err_obj = yy_err.yy_err_failsafe_obj();
            if (yy_err_obj == null) return;
            yy_err_obj.yy_err_atomic_end();
        }

        public static int yy_psr(yy_psr_ptr yy_this_psr_obj)
        {
            if (yy_this_psr_obj == null) return -1;
            return yy_this_psr_obj.yy_psr();
        }

        public int yy_psr()
        {
            if (this.yy_psr_cur_lex() != null)
                this.yy_psr_cur_lex().yy_lex();
            return this.yy_psr_error();
        }

        public void yy_psr_abort()
        {
                this.yy_psr_quit();
            if (this.yy_psr_cur_lex() != null && 
                ! this.yy_psr_cur_lex().yy_lex_is_done())
                this.yy_psr_cur_lex().yy_lex_abort();
        }

                public bool PsrAbortsOnError
                {
                    get
                    {
                        return this.yy_psr_dynamic_part.yy_psr_aborts_on_error();
                    }
                    set
                    {
                        this.yy_psr_dynamic_part.PsrAbortsOnError = value;
                    }
                }

        public bool yy_psr_aborts_on_error()
        {
            return this.yy_psr_dynamic_part.yy_psr_aborts_on_error();
        }

        public void yy_psr_acpt()
        {
            this.yy_psr_abort();
        }

        public void yy_psr_ast_cleanup()
        {
            int yy_cleanup_ix;

            if (this.yy_psr_dl_ign())
            {
                for (yy_cleanup_ix = 0; yy_cleanup_ix < this.yy_psr_last(); yy_cleanup_ix++)
                    this.yy_psr_left_entry(this.yy_psr_rdc_start() + yy_cleanup_ix, null);
                this.yy_psr_rslt_ptr(0, 0);
            }
        }

        public void yy_psr_ast_final_cleanup()
        {
            int yy_cleanup_ix;

            if (this.yy_psr_dl_ign())
            {
                while (1 < this.yy_psr_rdc_stack_entries())
                {
                    this.yy_psr_left_pop_to(this.yy_psr_rdc_start());
                    this.yy_psr_rdc_stack_pop(1);
                }
                for (yy_cleanup_ix = 0; yy_cleanup_ix < this.yy_psr_last(); yy_cleanup_ix++)
                    this.yy_psr_left_entry(this.yy_psr_rdc_start() + yy_cleanup_ix, null);
                this.yy_psr_rslt_ptr(0, 0);
            }
        }

        public void yy_psr_bktrk_push()
        {
            switch (this.yy_psr_bktrk_mode())
            {
                default:
                    this.yy_err_report(yy_err_num_psr_bktrk_mode_, this.yy_psr_bktrk_mode());
                break;

                case (int)psr_no_bktrk: // no_bktrk
                case (int)psr_bktrk_done: // bktrk_done
                    this.yy_psr_bktrk_stack_push(this.yy_psr_bktrk_queue_entries());
                    this.yy_psr_bktrk_queue_push(this.yy_psr_rt_top());
                    this.yy_psr_bktrk_mode(psr_bktrk_ins);
                break;

                case (int)psr_bktrk_ins: // bktrk_ins
                    this.yy_psr_bktrk_stack_push(this.yy_psr_bktrk_queue_entries());
                break;

                case (int)psr_bktrk_copy: // bktrk_copy
                    this.yy_psr_bktrk_stack_push(this.yy_psr_bktrk_queue_entries());
                break;

                case (int)psr_bktrk_read: // bktrk_read
                    this.yy_psr_bktrk_queue_redo(1);
                    this.yy_psr_bktrk_stack_push(this.yy_psr_bktrk_queue_read_ix());
                    this.yy_psr_ref_factory().yy_ref_factory_assign(this.yy_psr_bktrk_queue_entry(), this.yy_psr_rt_top());
                    this.yy_psr_bktrk_mode(psr_bktrk_copy);
                break;
            }
        }

        public void yy_psr_bktrk_pop()
        {
            this.yy_psr_bktrk_queue_reset_to(this.yy_psr_bktrk_start());
            this.yy_psr_bktrk_stack_pop(1);
            this.yy_psr_rt_rewind();
            this.yy_psr_bktrk_mode(psr_bktrk_read);
        }

        public bool yy_psr_bktrk_queue_empty()
        {
            return this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_empty();
        }

        public int yy_psr_bktrk_queue_entries()
        {
            return this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_entries();
        }

        public yy_ref_obj yy_psr_bktrk_queue_entry()
        {
            return this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_entry();
        }

        public yy_ref_obj yy_psr_bktrk_queue_entry(int yy_ix)
        {
            return this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_entry(yy_ix);
        }

        public int yy_psr_bktrk_queue_int(int yy_ix)
        {
            return this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_int(yy_ix);
        }

        public void yy_psr_bktrk_queue_push(yy_ref_obj yy_new_value)
        {
            this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_push(yy_new_value);
        }

        public int yy_psr_bktrk_queue_read_ix()
        {
            return this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_read_ix();
        }

        public void yy_psr_bktrk_queue_redo(int yy_redo_count)
        {
            this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_redo(yy_redo_count);
        }

        public void yy_psr_bktrk_queue_remove(int yy_remove_count)
        {
            this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_remove(yy_remove_count);
        }

        public void yy_psr_bktrk_queue_reset_to(int yy_new_read_ix)
        {
            this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_reset_to(yy_new_read_ix);
        }

        public void yy_psr_bktrk_queue_rewind()
        {
            this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_rewind();
        }

        public int yy_psr_bktrk_queue_type(int yy_ix)
        {
            return this.yy_psr_bktrk_queue_part.yy_psr_bktrk_queue_type(yy_ix);
        }

        public void yy_psr_bktrk_redo()
        {
            this.yy_psr_bktrk_queue_reset_to(this.yy_psr_bktrk_start());
            this.yy_psr_rt_rewind();
            this.yy_psr_bktrk_mode(psr_bktrk_read);
        }

        public bool yy_psr_bktrk_read()
        {
            switch (this.yy_psr_bktrk_mode())
            {
                default:
                this.yy_err_report(yy_err_num_psr_bktrk_mode_, this.yy_psr_bktrk_mode());
                return false;

                case (int)psr_bktrk_ins: // bktrk_ins
                return false;

                case (int)psr_no_bktrk: // no_bktrk
                case (int)psr_bktrk_done: // bktrk_done
                return false;

                case (int)psr_bktrk_copy: // bktrk_copy
                if (this.yy_psr_bktrk_queue_empty())
                {
                    this.yy_psr_bktrk_mode(psr_bktrk_ins);
                    return false;
                }
                break;

                case (int)psr_bktrk_read: // bktrk_read
                if (this.yy_psr_bktrk_queue_empty())
                {
                    this.yy_psr_bktrk_stack_rewind();
                    this.yy_psr_bktrk_queue_rewind();
                    this.yy_psr_bktrk_mode(psr_bktrk_done);
                    return false;
                }
                break;
            }
            this.yy_psr_rt_create();
            this.yy_psr_ref_factory().yy_ref_factory_assign(this.yy_psr_rt_top(), this.yy_psr_bktrk_queue_entry());
            this.yy_psr_bktrk_queue_remove(1);
            return true;
        }

        public bool yy_psr_bktrk_read_after_ign()
        {
            switch (this.yy_psr_bktrk_mode())
            {
                default:
                this.yy_err_report(yy_err_num_psr_bktrk_mode_, this.yy_psr_bktrk_mode());
                return false;

                case (int)psr_bktrk_ins: // bktrk_ins
                return false;

                case (int)psr_no_bktrk: // no_bktrk
                case (int)psr_bktrk_done: // bktrk_done
                return false;

                case (int)psr_bktrk_copy: // bktrk_copy
                if (this.yy_psr_bktrk_queue_empty())
                {
                    this.yy_psr_bktrk_mode(psr_bktrk_ins);
                    return false;
                }
                break;

                case (int)psr_bktrk_read: // bktrk_read
                if (this.yy_psr_bktrk_queue_empty())
                {
                    this.yy_psr_bktrk_stack_rewind();
                    this.yy_psr_bktrk_queue_rewind();
                    this.yy_psr_bktrk_mode(psr_bktrk_done);
                    return false;
                }
                break;
            }
            this.yy_psr_ref_factory().yy_ref_factory_assign(this.yy_psr_rt_top(), this.yy_psr_bktrk_queue_entry());
            this.yy_psr_bktrk_queue_remove(1);
            return true;
        }

        public bool yy_psr_bktrk_stack_empty()
        {
            return this.yy_psr_bktrk_stack_part.yy_psr_bktrk_stack_empty();
        }

        public int yy_psr_bktrk_stack_entries()
        {
            return this.yy_psr_bktrk_stack_part.yy_psr_bktrk_stack_entries();
        }

        public void yy_psr_bktrk_stack_grow()
        {
            this.yy_psr_bktrk_stack_part.yy_psr_bktrk_stack_grow();
        }

        public void yy_psr_bktrk_stack_pop(int yy_pop_count)
        {
            this.yy_psr_bktrk_stack_part.yy_psr_bktrk_stack_pop(yy_pop_count);
        }

        public void yy_psr_bktrk_stack_push(int yy_new_psr_bktrk_start)
        {
            this.yy_psr_bktrk_stack_part.yy_psr_bktrk_stack_push(yy_new_psr_bktrk_start);
        }

        public void yy_psr_bktrk_stack_rewind()
        {
            this.yy_psr_bktrk_stack_part.yy_psr_bktrk_stack_rewind();
        }

        public int yy_psr_bktrk_start()
        {
            return this.yy_psr_bktrk_stack_part.yy_psr_bktrk_start();
        }

        public int yy_psr_bktrk_start(int yy_ix)
        {
            return this.yy_psr_bktrk_stack_part.yy_psr_bktrk_start(yy_ix);
        }

        public void yy_psr_chg_prim(int yy_new_state)
        {
            this.yy_psr_state(yy_new_state);
        }

        public void yy_psr_chg(int yy_ix)
        {
            this.yy_psr_chg_prim(this.yy_psr_get_opnd(yy_ix));
        }

        public virtual void yy_psr_display_expected()
        {
            /* Nothing to do in base class */
        }

        public virtual void yy_psr_display_syntax_assists()
        {
            /* Nothing to do in base class */
        }

        public virtual void yy_psr_dmp(string yy_dmp_title)
        {
            this.yy_psr_dmp(null, yy_dmp_title);
        }


        public virtual void yy_psr_dmp()
        {
            this.yy_psr_dmp(null, null);
        }

        public virtual void yy_psr_do_action(int yy_psr_action_index)
        {
            /* Nothing to do in base class */
        }

        public void yy_psr_do_rdc(int yy_ix)
        {
            this.yy_psr_rdc_prim(this.yy_psr_get_opnd(yy_ix));
        }

        public bool yy_psr_err_prim()
        {
            return this.yy_psr_err();
        }

        public virtual void yy_psr_err_sync()
        {
            this.yy_psr_err_sync(-2, false);
        }

        public virtual void yy_psr_err_sync(int yy_type)
        {
            this.yy_psr_err_sync(yy_type, false);
        }

        public virtual void yy_psr_err_sync(int yy_type, bool yy_overwrite)
        {
            yy_ref_obj yy_rdc_init_rt_top;

            yy_rdc_init_rt_top = yy_ref_factory_new_obj(-2, 0);
            this.yy_psr_rdc_stack_push_if_empty(this.yy_psr_cur_start_state(), 0, yy_rdc_init_rt_top);
            if (! yy_overwrite)
                this.yy_psr_rt_create();
            else if (this.yy_psr_dl_ign())
                this.yy_psr_rt_top(null);
            this.yy_psr_rt_top(yy_rdc_init_rt_top);
            yy_rdc_init_rt_top = null;
        }

        public int yy_psr_error()
        {
            return this.yy_psr_dynamic_part.yy_psr_error();
        }

        public int yy_psr_error(int yy_new_psr_err_value)
        {
            return this.yy_psr_dynamic_part.yy_psr_error(yy_new_psr_err_value);
        }

        public int yy_psr_error_clear()
        {
            return this.yy_psr_error(0);
        }

        public int yy_psr_error_set(int yy_new_psr_err_value)
        {
            return this.yy_psr_error(yy_new_psr_err_value);
        }

        public int yy_psr_error_set()
        {
            return this.yy_psr_error(this.yy_psr_error() + 1);
        }

        public int yy_psr_get_opnd(int yy_ix)
        {
            return this.yy_psr_cmd()[this.yy_psr_this_cmd() + yy_ix];
        }

        public void yy_psr_ign()
        {
            if (this.yy_psr_dl_ign())
                this.yy_psr_stack_part.yy_psr_ign_dl();
            else
                this.yy_psr_stack_part.yy_psr_ign_no_dl();
        }

        public bool yy_psr_ign_leave_empty()
        {
            if (this.yy_psr_dl_ign())
                return this.yy_psr_stack_part.yy_psr_ign_dl_leave_empty();
            else
                return this.yy_psr_stack_part.yy_psr_ign_no_dl_leave_empty();
        }

        public void yy_psr_ins(yy_ref_obj yy_psr_tkn_ref_val)
        {
            if (this.yy_psr_rt_empty()) this.yy_psr_rt_create();
            this.yy_psr_rt_top(yy_psr_tkn_ref_val);
            this.yy_psr_engine();
        }

        public bool yy_psr_is_done()
        {
            return this.yy_psr_dynamic_part.yy_psr_is_done();
        }

        public bool yy_psr_is_done(bool yy_new_psr_is_done)
        {
            return this.yy_psr_dynamic_part.yy_psr_is_done(yy_new_psr_is_done);
        }

        public int yy_psr_last()
        {
            return this.yy_psr_left_entries() - this.yy_psr_rdc_start();
        }

        public int yy_psr_left_entries()
        {
            return this.yy_psr_stack_part.yy_psr_left_entries();
        }

        public yy_ref_obj yy_psr_left_entry(int yy_ix)
        {
            return this.yy_psr_stack_part.yy_psr_left_entry(yy_ix);
        }

        public yy_ref_obj yy_psr_left_entry(int yy_ix, yy_ref_obj yy_new_psr_left_entry)
        {
            return this.yy_psr_stack_part.yy_psr_left_entry(yy_ix, yy_new_psr_left_entry);
        }

        public int yy_psr_left_int(int yy_ix)
        {
            return this.yy_psr_stack_part.yy_psr_left_int(yy_ix);
        }

        public void yy_psr_left_pop()
        {
            this.yy_psr_stack_part.yy_psr_left_pop(1);
        }

        public void yy_psr_left_pop(int yy_pop_count)
        {
            this.yy_psr_stack_part.yy_psr_left_pop(yy_pop_count);
        }

        public void yy_psr_left_pop_to(int yy_new_psr_left_top)
        {
            this.yy_psr_stack_part.yy_psr_left_pop_to(yy_new_psr_left_top);
        }

        public void yy_psr_left_remove(int yy_ix)
        {
            this.yy_psr_stack_part.yy_psr_left_remove(this.yy_psr_rdc_start() + yy_ix - 1, 1);
        }

        public void yy_psr_left_remove(int yy_ix, int yy_remove_count)
        {
            this.yy_psr_stack_part.yy_psr_left_remove(this.yy_psr_rdc_start() + yy_ix - 1, yy_remove_count);
        }

        public int yy_psr_left_type(int yy_ix)
        {
            return this.yy_psr_stack_part.yy_psr_left_type(yy_ix);
        }

        public void yy_psr_next_cmd(int yy_ix)
        {
            this.yy_psr_this_cmd(this.yy_psr_get_opnd(yy_ix));
        }

        public void yy_psr_pause()
        {
            this.yy_psr_cur_lex().yy_lex_pause();
        }

        public void yy_psr_epops_prim(int yy_num)
        {
            this.yy_psr_rdc_stack_pop(yy_num);
        }

        public void yy_psr_pop(int yy_ix)
        {
            this.yy_psr_rdc_stack_pop(this.yy_psr_get_opnd(yy_ix));
        }

        public void yy_psr_push()
        {
            this.yy_psr_rdc_stack_push(this.yy_psr_state(), this.yy_psr_left_entries(), this.yy_psr_rt_top());
        }

        public virtual void yy_psr_quit()
        {
            this.yy_psr_is_done(true);
        }

        public int yy_psr_rdc()
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rdc();
        }

        public int yy_psr_rdc(int yy_new_type)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rdc(yy_new_type);
        }

        public void yy_psr_rdc_prim(int yy_new_type)
        {
            this.yy_psr_left_pop_to(this.yy_psr_rdc_start());
            this.yy_psr_state(this.yy_psr_rdc_state());
            this.yy_psr_rdc(yy_new_type);
            this.yy_psr_rt_create();
            this.yy_psr_rt_top(this.yy_psr_rslt());
            this.yy_psr_rdc_stack_pop(1);
        }

        public int yy_psr_rdc_stack_entries()
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rdc_stack_entries();
        }

        public void yy_psr_rdc_stack_pop(int yy_pop_count)
        {
            this.yy_psr_rdc_stack_part.yy_psr_rdc_stack_pop(yy_pop_count);
        }

        public void yy_psr_rdc_stack_push(int yy_new_psr_rdc_state,
            int yy_new_psr_rdc_start,
            yy_ref_obj yy_new_psr_rdc_rslt)
        {
            this.yy_psr_rdc_stack_part.yy_psr_rdc_stack_push(yy_new_psr_rdc_state,
            yy_new_psr_rdc_start, yy_new_psr_rdc_rslt);
        }

        public void yy_psr_rdc_stack_push_if_empty(int yy_new_psr_rdc_state, int yy_new_psr_rdc_start,
            yy_ref_obj yy_new_psr_rdc_rslt)
        {
            this.yy_psr_rdc_stack_part.yy_psr_rdc_stack_push_if_empty(yy_new_psr_rdc_state, 
            yy_new_psr_rdc_start, yy_new_psr_rdc_rslt);
        }

        public virtual void yy_psr_rdc_stack_rewind()
        {
            this.yy_psr_rdc_stack_part.yy_psr_rdc_stack_rewind();
        }

        public int yy_psr_rdc_start()
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rdc_start();
        }

        public int yy_psr_rdc_start(int yy_ix)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rdc_start(yy_ix);
        }

        public int yy_psr_rdc_state()
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rdc_state();
        }

        public int yy_psr_rdc_state(int yy_ix)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rdc_state(yy_ix);
        }

        public int yy_psr_set_rdc_state(int yy_new_psr_rdc_state)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_set_rdc_state(yy_new_psr_rdc_state);
        }

        public yy_ref_obj yy_psr_ref(int yy_ix)
        {
            return this.yy_psr_left_entry(this.yy_psr_rdc_start() + yy_ix - 1);
        }

        public yy_ref_factory_ptr yy_psr_ref_factory(yy_ref_factory_ptr yy_new_ref_factory)
        {
            if (yy_new_ref_factory != null) return yy_new_ref_factory;
            return this;
        }

        public virtual void yy_psr_resume()
        {
            this.yy_psr_cur_lex().yy_lex_resume();
        }

        public virtual void yy_psr_rewind()
        {
            this.yy_psr_state(this.yy_psr_cur_start_state());
            this.yy_psr_is_done(false);
            this.yy_psr_error(0);
            this.yy_psr_stack_rewind();
            this.yy_psr_rdc_stack_rewind();
            this.yy_psr_bktrk_queue_rewind();
            this.yy_psr_bktrk_stack_rewind();
            this.yy_psr_bktrk_mode(psr_no_bktrk);
            if (this.yy_psr_cur_lex() != null)
            {
                this.yy_psr_rt_create_if_empty();
                this.yy_psr_cur_lex().yy_lex_rewind();
            }
        }

        public yy_ref_obj yy_psr_rslt()
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rslt();
        }

        public yy_ref_obj yy_psr_rslt(yy_ref_obj yy_new_ref_ptr)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rslt(yy_new_ref_ptr);
        }

        public yy_ref_obj yy_psr_rslt(int yy_ix)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rslt(yy_ix);
        }

        public int yy_psr_rslt_int(int yy_ix)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rslt_int(yy_ix);
        }

        public Object yy_psr_rslt_ptr(int yy_ix)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rslt_ptr(yy_ix);
        }

        public Object yy_psr_rslt_ptr(int yy_ix, Object yy_new_psr_rslt_ptr)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rslt_ptr(yy_ix, yy_new_psr_rslt_ptr);
        }

        public int yy_psr_rslt_type(int yy_ix)
        {
            return this.yy_psr_rdc_stack_part.yy_psr_rslt_type(yy_ix);
        }

        public void yy_psr_rt_create()
        {
            this.yy_psr_stack_part.yy_psr_rt_create();
        }

        public void yy_psr_rt_create_if_empty()
        {
            this.yy_psr_stack_part.yy_psr_rt_create_if_empty();
        }

        public void yy_psr_rt_create_rt_empty()
        {
            this.yy_psr_stack_part.yy_psr_rt_create_rt_empty();
        }

        public bool yy_psr_rt_empty()
        {
            return this.yy_psr_stack_part.yy_psr_rt_empty();
        }

        public int yy_psr_rt_entries()
        {
            return this.yy_psr_stack_part.yy_psr_rt_entries();
        }

        public int yy_psr_rt_int()
        {
            return this.yy_psr_stack_part.yy_psr_rt_int();
        }

        public int yy_psr_rt_int(int yy_ix)
        {
            return this.yy_psr_stack_part.yy_psr_rt_int(yy_ix);
        }

        public int yy_psr_rt_set_int(int yy_value)
        {
            return this.yy_psr_stack_part.yy_psr_rt_set_int(yy_value);
        }

        public int yy_psr_rt_set_int(int yy_ix, int yy_value)
        {
            return this.yy_psr_stack_part.yy_psr_rt_set_int(yy_ix, yy_value);
        }

        public void yy_psr_rt_pop(int yy_pop_count)
        {
            this.yy_psr_stack_part.yy_psr_rt_pop(yy_pop_count);
        }

        public void yy_psr_rt_rewind()
        {
            this.yy_psr_stack_part.yy_psr_rt_rewind();
        }

        public yy_ref_obj yy_psr_rt_top()
        {
            return this.yy_psr_stack_part.yy_psr_rt_top();
        }

        public yy_ref_obj yy_psr_rt_top(yy_ref_obj yy_new_psr_rt_top)
        {
            return this.yy_psr_stack_part.yy_psr_rt_top(yy_new_psr_rt_top);
        }

        public int yy_psr_rt_type()
        {
            return this.yy_psr_stack_part.yy_psr_rt_type();
        }

        public int yy_psr_rt_type(int yy_ix)
        {
            return this.yy_psr_stack_part.yy_psr_rt_type(yy_ix);
        }

        public int yy_psr_rt_type(int yy_ix, int yy_new_psr_rt_type)
        {
            return this.yy_psr_stack_part.yy_psr_rt_type(yy_ix, yy_new_psr_rt_type);
        }

        public void yy_psr_shf()
        {
            this.yy_psr_stack_part.yy_psr_shf();
        }

        public int yy_psr_type(int yy_ix)
        {
            return this.yy_psr_stack_part.yy_psr_left_type(this.yy_psr_rdc_start() + yy_ix - 1);
        }

        public bool yy_psr_valid_ptr(yy_psr_ptr yy_this_psr)
        {
            return yy_this_psr != null && yy_this_psr.yy_psr_valid_obj();
        }

        public bool yy_psr_valid_type(int yy_type)
        {
            return yy_psr_min_type() <= yy_type && 
                ! (yy_psr_max_type() < yy_type);
        }

                public yy_ref_factory_obj yy_psr_ref_factory()
                {
                    return this;
                }

        public yy_err_ptr yy_psr_cur_err()
        {
            if (this.yy_psr_cur_inp() == null) return null;
            return this.yy_psr_cur_inp().yy_inp_cur_err();
        }

        public yy_inp_ptr yy_psr_cur_inp()
        {
            if (this.yy_psr_cur_lex() == null) return null;
            return this.yy_psr_cur_lex().yy_lex_cur_inp();
        }

        public yy_lex_ptr yy_psr_cur_lex()
        {
            return this.yy_psr_static_part.yy_psr_cur_lex();
        }

        public int yy_psr_min_type()
        {
            return this.yy_psr_static_part.yy_psr_min_type();
        }

        public int yy_psr_max_type()
        {
            return this.yy_psr_static_part.yy_psr_max_type();
        }

        public int yy_psr_tkn_max_type()
        {
            return this.yy_psr_static_part.yy_psr_tkn_max_type();
        }

        public int yy_psr_num_states()
        {
            return this.yy_psr_static_part.yy_psr_num_states();
        }

        public int yy_psr_max_class()
        {
            return this.yy_psr_static_part.yy_psr_max_class();
        }

        public int[] yy_psr_cmd()
        {
            return this.yy_psr_static_part.yy_psr_cmd();
        }

        public int[] yy_psr_syna()
        {
            return this.yy_psr_static_part.yy_psr_syna();
        }

        public int[] yy_psr_last_start()
        {
            return this.yy_psr_static_part.yy_psr_last_start();
        }

        public yy_psr_start_state_tbl[] yy_psr_start_state()
        {
            return this.yy_psr_static_part.yy_psr_start_state();
        }

        public string[] yy_psr_spelling_tbl()
        {
            return this.yy_psr_static_part.yy_psr_spelling_tbl();
        }

        public string[] yy_psr_opc_tbl()
        {
            return this.yy_psr_static_part.yy_psr_opc_tbl();
        }

        public int yy_psr_bktrk_mode()
        {
            return this.yy_psr_dynamic_part.yy_psr_bktrk_mode();
        }

        public int yy_psr_bktrk_mode(int yy_new_psr_bktrk_mode)
        {
            return this.yy_psr_dynamic_part.yy_psr_bktrk_mode(yy_new_psr_bktrk_mode);
        }

        public int yy_psr_class()
        {
            return this.yy_psr_dynamic_part.yy_psr_class();
        }

        public int yy_psr_class(int yy_new_psr_class)
        {
            return this.yy_psr_dynamic_part.yy_psr_class(yy_new_psr_class);
        }

        public int yy_psr_cur_start_state()
        {
            return this.yy_psr_dynamic_part.yy_psr_cur_start_state();
        }

        public int yy_psr_cur_start_state(int yy_new_psr_cur_start_state)
        {
            return this.yy_psr_dynamic_part.yy_psr_cur_start_state(yy_new_psr_cur_start_state);
        }

        public bool yy_psr_dl_ign()
        {
            switch (this.yy_psr_bktrk_mode())
            {
                case (int)psr_bktrk_ins: // bktrk_ins
                case (int)psr_bktrk_copy: // bktrk_copy
                    return false;
            }
            return this.yy_psr_dynamic_part.yy_psr_dl_ign();
        }

        public bool yy_psr_dl_ign(bool yy_new_psr_stack_dl_ign)
        {
            return this.yy_psr_dynamic_part.yy_psr_dl_ign(yy_new_psr_stack_dl_ign);
        }

        public int yy_psr_state()
        {
            return this.yy_psr_dynamic_part.yy_psr_state();
        }

        public int yy_psr_state(int yy_new_psr_state)
        {
            return this.yy_psr_dynamic_part.yy_psr_state(yy_new_psr_state);
        }

        public int yy_psr_start_sym()
        {
            return this.yy_psr_dynamic_part.yy_psr_start_sym();
        }

        public int yy_psr_start_sym(int yy_new_psr_start_sym)
        {
            return this.yy_psr_dynamic_part.yy_psr_start_sym(yy_new_psr_start_sym);
        }

        public int yy_psr_this_cmd()
        {
            return this.yy_psr_dynamic_part.yy_psr_this_cmd();
        }

        public int yy_psr_this_cmd(int yy_new_psr_this_cmd)
        {
            return this.yy_psr_dynamic_part.yy_psr_this_cmd(yy_new_psr_this_cmd);
        }

        public int yy_psr_stack_layout()
        {
            return this.yy_psr_stack_part.yy_psr_stack_layout();
        }

        public void yy_psr_stack_rewind()
        {
            this.yy_psr_stack_part.yy_psr_stack_rewind();
        }
    }
}
