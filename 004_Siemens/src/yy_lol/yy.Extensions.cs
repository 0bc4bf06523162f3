using System.CodeDom.Compiler;
using System;

namespace yy_lol {
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_exit_gen_obj : yy_err_exit_obj
    {
        protected yy_err_redir_ptr yy_this_err_ptr;

        public yy_err_exit_gen_obj(yy_err_redir_ptr yy_new_err_ptr)
        {
            yy_this_err_ptr = yy_new_err_ptr;

        }

        public yy_err_exit_gen_obj()
        {
            yy_this_err_ptr = null;

        }

        public override void yy_err_exit()
        {
            if (yy_this_err_ptr == null)
            {
                return;
            }
            yy_errmsg_ptr yy_total_msg = yy_this_err_ptr.yy_err_lookup_msg(
                0);
            if (yy_total_msg != null)
            {
                string yy_total_errors_found;
                yy_this_err_ptr.yy_err_number_string(
                        out yy_total_errors_found,
                        yy_this_err_ptr.yy_err_total_errors_found());
                string yy_total_warnings_found;
                yy_this_err_ptr.yy_err_number_string(
                        out yy_total_warnings_found,
                        yy_this_err_ptr.yy_err_total_warnings_found());
                string yy_highest_severity_found;
                yy_this_err_ptr.yy_err_number_string(
                        out yy_highest_severity_found,
                        yy_this_err_ptr.yy_err_highest_severity_found());

                yy_this_err_ptr.yy_err_printf(
                        yy_total_msg.yy_errmsg_format(),
                        yy_total_errors_found,
                        yy_total_warnings_found,
                        yy_highest_severity_found);
                yy_this_err_ptr.yy_err_lookup_msg_done(
                        yy_total_msg);
            }

            if (yy_this_err_ptr.yy_err_severity_too_low_to_fail(
                    yy_this_err_ptr.yy_err_highest_severity_found()))
            {
                yy_this_err_ptr.yy_err_highest_severity_found_reset();
            }
        }

        public override yy_err_redir_ptr yy_err_exit_redir_ptr()
        {
            return yy_this_err_ptr;

        }

        public override yy_err_redir_ptr yy_err_exit_redir_ptr(
            yy_err_redir_ptr yy_new_this_err_ptr)
        {
            return yy_this_err_ptr = yy_new_this_err_ptr;

        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_exit_redir_obj : yy_err_exit_obj
    {
        protected yy_err_exit_ptr yy_this_err_how_to_exit_ptr;

        public yy_err_exit_redir_obj(yy_err_exit_ptr yy_new_err_how_to_exit_ptr)
        {
            yy_this_err_how_to_exit_ptr = yy_new_err_how_to_exit_ptr;

        }

        public yy_err_exit_redir_obj()
        {
            yy_this_err_how_to_exit_ptr = null;

        }

        public yy_err_exit_ptr yy_err_how_to_exit_ptr()
        {
            return yy_this_err_how_to_exit_ptr;

        }

        public virtual yy_err_exit_ptr yy_err_how_to_exit_ptr(
            yy_err_exit_ptr yy_new_err_how_to_exit_ptr)
        {
            yy_this_err_how_to_exit_ptr = yy_new_err_how_to_exit_ptr;
            return yy_this_err_how_to_exit_ptr;
        }

        public override void yy_err_exit()
        {
            if (yy_this_err_how_to_exit_ptr == null)
            {
                return;
            }
            yy_this_err_how_to_exit_ptr.yy_err_exit();

        }
    }

    public class yy_err_fatal_error_obj : yy_err_fatal_error_ptr
    {
        public virtual void yy_err_fatal_error(
            int yy_err_num, int yy_err_aux_num)
        {
        }

        public virtual void yy_err_fatal_error(
            int yy_err_num)
        {
        }

        public virtual void yy_err_fatal_error()
        {
        }

        public virtual yy_err_redir_ptr yy_err_fatal_redir_ptr()
        {
            return null;
        }
        public virtual yy_err_redir_ptr yy_err_fatal_redir_ptr(
            yy_err_redir_ptr yy_new_this_err_ptr)
        {
            return null;
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_fatal_error_dflt_obj : yy_err_fatal_error_obj
    {
        protected yy_err_redir_ptr yy_this_err_ptr;

        public yy_err_fatal_error_dflt_obj(yy_err_redir_ptr yy_new_err_ptr)
        {
            yy_this_err_ptr = yy_new_err_ptr;

        }

        public yy_err_fatal_error_dflt_obj()
        {
            yy_this_err_ptr = null;

        }

        public override void yy_err_fatal_error(
            int yy_err_num, int yy_err_aux_num)
        {
            if (yy_this_err_ptr == null)
            {
                return;
            }

            string yy_aux_num;
            yy_this_err_ptr.yy_err_number_string(
                out yy_aux_num, yy_err_aux_num);
            yy_this_err_ptr.yy_err_report(
                yy_err_num, yy_aux_num);
            yy_err_fatal_error();

        }

        public override void yy_err_fatal_error(
            int yy_err_num)
        {
            if (yy_this_err_ptr == null)
            {
                return;
            }

            yy_this_err_ptr.yy_err_report(
                yy_err_num);
            yy_err_fatal_error();

        }

        public override void yy_err_fatal_error()
        {
            if (yy_this_err_ptr == null)
            {
                return;
            }

            yy_this_err_ptr.yy_err_exit();
            Environment.Exit(1);

        }

        public override yy_err_redir_ptr yy_err_fatal_redir_ptr()
        {
            return yy_this_err_ptr;

        }

        public override yy_err_redir_ptr yy_err_fatal_redir_ptr(
            yy_err_redir_ptr yy_new_this_err_ptr)
        {
            return yy_this_err_ptr = yy_new_this_err_ptr;

        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_fatal_error_redir_obj : yy_err_fatal_error_obj
    {
        protected yy_err_fatal_error_ptr yy_this_err_how_to_fatal_error_ptr;

        public yy_err_fatal_error_redir_obj(
            yy_err_fatal_error_ptr yy_new_err_how_to_fatal_error_ptr)
        {
            yy_this_err_how_to_fatal_error_ptr = yy_new_err_how_to_fatal_error_ptr;

        }

        public yy_err_fatal_error_redir_obj()
        {
            yy_this_err_how_to_fatal_error_ptr = null;

        }

        public yy_err_fatal_error_ptr yy_err_how_to_fatal_error_ptr()
        {
            return yy_this_err_how_to_fatal_error_ptr;

        }

        public virtual yy_err_fatal_error_ptr yy_err_how_to_fatal_error_ptr(
            yy_err_fatal_error_ptr yy_new_err_how_to_fatal_error_ptr)
        {
            yy_this_err_how_to_fatal_error_ptr = yy_new_err_how_to_fatal_error_ptr;
            return yy_this_err_how_to_fatal_error_ptr;
        }

        public override void yy_err_fatal_error(
            int yy_err_num, int yy_err_aux_num)
        {
            if (yy_this_err_how_to_fatal_error_ptr == null)
            {
                return;
            }
            yy_this_err_how_to_fatal_error_ptr.yy_err_fatal_error(
                yy_err_num, yy_err_aux_num);

        }

        public override void yy_err_fatal_error(
            int yy_err_num)
        {
            if (yy_this_err_how_to_fatal_error_ptr == null)
            {
                return;
            }
            yy_this_err_how_to_fatal_error_ptr.yy_err_fatal_error(
                yy_err_num);

        }

        public override void yy_err_fatal_error()
        {
            if (yy_this_err_how_to_fatal_error_ptr == null)
            {
                return;
            }
            yy_this_err_how_to_fatal_error_ptr.yy_err_fatal_error();

        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err
    {
        public static void yy_err_exit()
        {
            if (yy_err_failsafe_obj() != null)
            {
                yy_err_failsafe_obj().yy_err_exit();
            }
        }

        public static yy_err_ptr yy_err_failsafe_obj()
        {
            if (yy_err_failsafe == null)
            {
                yy_err_failsafe = new yy_err_gen_obj();
            }
            return yy_err_failsafe;
        }

        public static yy_err_ptr yy_err_failsafe_obj(
            yy_err_ptr yy_new_err_failsafe_obj)
        {
            yy_err_failsafe = yy_new_err_failsafe_obj;
            return yy_err_failsafe;
        }

        public static yy_err_ptr yy_err_first_failsafe_obj(
            yy_err_ptr yy_new_err_failsafe_obj)
        {
            if (yy_err_failsafe == null)
            {
                yy_err_failsafe = yy_new_err_failsafe_obj;
            }
            return yy_err_failsafe;
        }

        public static bool yy_err_printf(string yy_err_fmt, params object[] yy_err_args)
        {
            bool yy_ret_val;
            if (yy_err_failsafe_obj() != null)
            {
                yy_ret_val = ((yy_err_printf_ptr)yy_err_failsafe_obj()).yy_err_vprintf(
                    yy_err_fmt, yy_err_args);
            }
            else
            {
                yy_ret_val = false;
            }
            return yy_ret_val;
        }

        public static int yy_err_puts(string yy_text)
        {
            int yy_ret_val;
            if (yy_err_failsafe_obj() != null)
            {
                yy_ret_val = yy_err_failsafe_obj().yy_err_puts(yy_text);
            }
            else
            {
                yy_ret_val = 0;
            }
            return yy_ret_val;
        }

        public static bool yy_err_report(int yy_err_num, params object[] yy_err_args)
        {
            bool yy_ret_val;
            if (yy_err_failsafe_obj() != null)
            {
                yy_ret_val = ((yy_err_report_ptr)yy_err_failsafe_obj()).yy_err_vreport(
                    yy_err_num, yy_err_args);
            }
            else
            {
                yy_ret_val = false;
            }
            return yy_ret_val;
        }

        public static string yy_err_number_string(
            out string yy_string_val, int yy_int_val)
        {
            yy_string_val = yy_int_val.ToString();
            return yy_string_val;

        }

        public static string yy_err_number_string(
            int yy_int_val)
        {
            return yy_err_number_string(out yy_int_val_buf, yy_int_val);

        }

        protected static yy_err_ptr yy_err_failsafe = null;

        protected static string yy_int_val_buf = "";
    }

    public class yy_err_highest_severity_obj : yy_err_highest_severity_ptr
    {
        public virtual int yy_err_highest_severity_found()
        {
            return 0;
        }
        public virtual int yy_err_highest_severity_found(
            int yy_new_err_highest_severity_found)
        {
            return 0;
        }

        public virtual int yy_err_highest_severity_found_update(
            int yy_new_err_highest_severity_found)
        {
            return 0;
        }

        public virtual int yy_err_highest_severity_found_reset()
        {
            return 0;
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_highest_severity_dflt_obj : yy_err_highest_severity_obj
    {
        protected int yy_this_err_highest_severity_found;

        public yy_err_highest_severity_dflt_obj(
             int yy_new_err_highest_severity_found)
        {
            yy_this_err_highest_severity_found =
                yy_new_err_highest_severity_found;

        }

        public yy_err_highest_severity_dflt_obj()
        {
            yy_this_err_highest_severity_found = 0;

        }

        public override int yy_err_highest_severity_found()
        {
            return yy_this_err_highest_severity_found;

        }

        public override int yy_err_highest_severity_found(
            int yy_new_err_highest_severity_found)
        {
            yy_this_err_highest_severity_found =
                yy_new_err_highest_severity_found;
            return yy_this_err_highest_severity_found;
        }

        public override int yy_err_highest_severity_found_update(
            int yy_new_err_highest_severity_found)
        {
            if (yy_this_err_highest_severity_found
                < yy_new_err_highest_severity_found)
            {
                yy_this_err_highest_severity_found =
                    yy_new_err_highest_severity_found;
            }
            return yy_this_err_highest_severity_found;

        }

        public override int yy_err_highest_severity_found_reset()
        {
            yy_this_err_highest_severity_found = 0;
            return yy_this_err_highest_severity_found;

        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_highest_severity_redir_obj : yy_err_highest_severity_obj
    {
        protected yy_err_highest_severity_ptr
            yy_this_err_highest_severity_ptr;

        public yy_err_highest_severity_redir_obj(
            yy_err_highest_severity_ptr
            yy_new_err_highest_severity_ptr)
        {
            yy_this_err_highest_severity_ptr = yy_new_err_highest_severity_ptr;

        }

        public yy_err_highest_severity_redir_obj()
        {
            yy_this_err_highest_severity_ptr = null;

        }

        public yy_err_highest_severity_ptr
            yy_redir_err_highest_severity_ptr()
        {
            return yy_this_err_highest_severity_ptr;

        }

        public virtual yy_err_highest_severity_ptr
            yy_redir_err_highest_severity_ptr(
            yy_err_highest_severity_ptr yy_new_err_highest_severity_ptr)
        {
            yy_this_err_highest_severity_ptr = yy_new_err_highest_severity_ptr;
            return yy_this_err_highest_severity_ptr;

        }

        public override int yy_err_highest_severity_found()
        {
            if (yy_this_err_highest_severity_ptr != null)
            {
                return yy_this_err_highest_severity_ptr.
                    yy_err_highest_severity_found();

            }
            return 0;

        }

        public override int yy_err_highest_severity_found(
            int yy_new_err_highest_severity_found)
        {
            if (yy_this_err_highest_severity_ptr != null)
            {
                return yy_this_err_highest_severity_ptr.
                    yy_err_highest_severity_found(
                    yy_new_err_highest_severity_found);

            }
            return 0;

        }

        public override int yy_err_highest_severity_found_update(
            int yy_new_err_highest_severity_found)
        {
            if (yy_this_err_highest_severity_ptr != null)
            {
                return yy_this_err_highest_severity_ptr.
                    yy_err_highest_severity_found_update(
                    yy_new_err_highest_severity_found);

            }
            return 0;

        }

        public override int yy_err_highest_severity_found_reset()
        {
            if (yy_this_err_highest_severity_ptr != null)
            {
                return yy_this_err_highest_severity_ptr.
                    yy_err_highest_severity_found_reset();

            }
            return 0;

        }
    }

    public class yy_err_lookup_obj : yy_const, yy_err_lookup_ptr
    {
        public virtual yy_errmsg_ptr yy_err_lookup_msg(
            int yy_err_num)
        {
            return null;
        }

        public virtual void yy_err_lookup_msg_done(
            yy_errmsg_ptr yy_err_msg)
        {
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class ifstream : istream
    {
        public ifstream(string fn, int mode)
        {
        }
        public static implicit operator bool(ifstream x)
        {
            return false;
        }

        public override char get()
        {
            return 'x';
        }

        public bool good()
        {
            return false;
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_lookup_file_obj : yy_err_lookup_tbl_obj
    {
        protected yy_err_ptr yy_this_err_ptr = null;
        protected yy_errmsg_cache_ptr yy_cache_root = null;
        protected string yy_filename = null;

        public yy_err_lookup_file_obj(
            yy_err_ptr yy_new_err_ptr,
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max)
            : base(yy_new_err_tbl, yy_new_err_tbl_max)
        {
            yy_this_err_ptr = yy_new_err_ptr;
        }

        public yy_err_lookup_file_obj(
            yy_err_ptr yy_new_err_ptr,
            yy_errmsg_dflt_ptr[] yy_new_err_tbl)
            : base(yy_new_err_tbl, 0)
        {
            yy_this_err_ptr = yy_new_err_ptr;

        }

        public yy_err_lookup_file_obj(yy_err_ptr yy_new_err_ptr) : base()
        {
            yy_this_err_ptr = yy_new_err_ptr;
        }

        public yy_err_lookup_file_obj() : base()
        {
            yy_this_err_ptr = null;

        }

        public string yy_err_filename()
        {
            return yy_filename;

        }

        public virtual string yy_err_filename(
            string yy_new_filename)
        {
            yy_filename = yy_new_filename;
            return yy_filename;

        }

        public override yy_errmsg_ptr yy_err_lookup_msg(
            int yy_err_num)
        {
            yy_errmsg_cache_ptr yy_ptr = yy_cache_root;
            yy_errmsg_cache_ptr yy_lead = null;

            while (yy_ptr != null)
            {
                yy_lead = yy_ptr;
                if (yy_err_num < yy_ptr.yy_errmsg_number())
                {
                    yy_ptr = yy_lead.yy_errmsg_less_ptr();
                }
                else if (yy_ptr.yy_errmsg_number() < yy_err_num)
                {
                    yy_ptr = yy_lead.yy_errmsg_more_ptr();
                }
                else
                {
                    return yy_ptr;
                }
            }

            if (yy_filename != null)
            {
                ifstream yy_msg_in = new ifstream(yy_filename, 0);
                if (yy_msg_in == null || !(bool)yy_msg_in)
                {
                    string yy_msg_in_filename = yy_filename;
                    yy_filename = null;
                    if (yy_this_err_ptr != null)
                    {
                        yy_this_err_ptr.yy_err_report(
                                13,
                                yy_msg_in_filename);
                    }
                    yy_msg_in = null;
                }
                if (yy_msg_in != null)
                {
                    int yy_msg_ch = yy_msg_in.get();
                    while (yy_msg_ch != -1 && yy_msg_in.good() &&
                        yy_msg_ch != '\n')
                    {
                        yy_msg_ch = yy_msg_in.get();
                    }
                    int yy_number = ~yy_err_num;
                    for (yy_msg_ch = ' ';
                            yy_msg_in.good() &&
                                yy_number != yy_err_num;
                            )
                    {
                        yy_msg_ch = yy_msg_in.get();
                        if ('0' <= yy_msg_ch && yy_msg_ch <= '9')
                        {
                            yy_number = 0;
                            while ('0' <= yy_msg_ch && yy_msg_ch <= '9')
                            {
                                yy_number = yy_number * 10 + (yy_msg_ch - '0');
                                yy_msg_ch = yy_msg_in.get();
                            }
                        }
                        while (yy_number != yy_err_num &&
                            yy_msg_in.good() &&
                            yy_msg_ch != '\n')
                        {
                            yy_msg_ch = yy_msg_in.get();
                        }
                        yy_msg_ch = ' ';
                    }
                    if (yy_number == yy_err_num)
                    {
                        int yy_save = 0;
                        char[] yy_text = new char[1024];
                        if (yy_text == null)
                        {
                            if (yy_this_err_ptr != null)
                            {
                                yy_this_err_ptr.yy_err_report(
                                        yy_err_num_no_memory_);
                            }
                            return null;
                        }
                        int yy_length = 0;
                        yy_msg_ch = ' ';
                        bool yy_quote = false;
                        bool yy_strip_que = false;
                        while (yy_msg_ch != -1 && yy_msg_in.good() &&
                                yy_msg_ch != '\n')
                        {
                            yy_msg_ch = yy_msg_in.get();
                            if (yy_msg_ch == '\n' || !yy_msg_in.good())
                            {
                                break;
                            }
                            if (1023 <= yy_save)
                            {
                                yy_save = 1023;
                            }
                            if (yy_msg_ch == '"')
                            {
                                if (yy_save == 0)
                                {
                                    yy_quote = true;
                                }
                                else
                                {
                                    yy_strip_que = true;
                                }
                                yy_text[yy_save++] = (char)yy_msg_ch;
                            }
                            else if (yy_msg_ch != '\\')
                            {
                                yy_text[yy_save++] = (char)yy_msg_ch;
                                yy_strip_que = true;
                            }
                            else
                            {
                                yy_msg_ch = yy_msg_in.get();
                                yy_strip_que = true;
                                switch (yy_msg_ch)
                                {
                                case 'n':
                                    yy_text[yy_save++] = '\n';
                                    continue;
                                case 't':
                                    yy_text[yy_save++] = '\t';
                                    continue;
                                }
                                yy_text[yy_save++] = (char)yy_msg_ch;

                            }
                        }
                        if (yy_quote && yy_strip_que)
                        {
                            yy_save -= 2;
                            for (int yy_i = 0; yy_i < yy_save; yy_i++)
                            {
                                yy_text[yy_i] = yy_text[yy_i + 1];
                            }
                        }
                        if (1023 <= yy_save)
                        {
                            yy_save = 1023;
                        }
                        yy_text[yy_save] = '\0';
                        yy_msg_in = null;

                        yy_ptr = new yy_errmsg_cache_obj(
                                yy_err_num,
                                yy_length,
                                new string(yy_text, 0, yy_save),
                                (yy_errmsg_cache_ptr)null,
                                (yy_errmsg_cache_ptr)null,
                                yy_lead);
                        if (yy_ptr == null)
                        {
                            yy_err.yy_err_report(yy_err_num_no_memory_);
                            return null;
                        }
                        if (yy_lead == null)
                        {
                            yy_cache_root = yy_ptr;
                        }
                        else if (yy_err_num < yy_lead.yy_errmsg_number())
                        {
                            yy_lead.yy_errmsg_less_ptr(yy_ptr);
                        }
                        else
                        {
                            yy_lead.yy_errmsg_more_ptr(yy_ptr);
                        }
                        return yy_ptr;
                    }
                }
            }
            return base.yy_err_lookup_msg(yy_err_num);
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_lookup_redir_obj : yy_err_lookup_obj
    {
        protected yy_err_lookup_ptr yy_this_err_lookup_to_lookup_with_ptr;

        public yy_err_lookup_redir_obj(
            yy_err_lookup_ptr yy_new_err_lookup_to_lookup_with_ptr)
            : base()
        {
            yy_this_err_lookup_to_lookup_with_ptr =
                yy_new_err_lookup_to_lookup_with_ptr;

        }

        public yy_err_lookup_redir_obj() : base()
        {
            yy_this_err_lookup_to_lookup_with_ptr = null;

        }

        public yy_err_lookup_ptr yy_err_lookup_to_lookup_with_ptr()
        {
            return yy_this_err_lookup_to_lookup_with_ptr;

        }

        public virtual yy_err_lookup_ptr yy_err_lookup_to_lookup_with_ptr(
            yy_err_lookup_ptr yy_new_err_lookup_to_lookup_with_ptr)
        {
            yy_this_err_lookup_to_lookup_with_ptr =
                yy_new_err_lookup_to_lookup_with_ptr;
            return yy_this_err_lookup_to_lookup_with_ptr;
        }

        public override yy_errmsg_ptr yy_err_lookup_msg(
            int yy_err_num)
        {
            if (yy_this_err_lookup_to_lookup_with_ptr == null)
            {
                return null;
            }
            return yy_this_err_lookup_to_lookup_with_ptr.yy_err_lookup_msg(
                yy_err_num);

        }

        public override void yy_err_lookup_msg_done(
            yy_errmsg_ptr yy_err_msg)
        {
            if (yy_this_err_lookup_to_lookup_with_ptr == null)
            {
                return;
            }
            yy_this_err_lookup_to_lookup_with_ptr.yy_err_lookup_msg_done(
                yy_err_msg);

        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_lookup_tbl_obj : yy_err_lookup_obj
    {
        protected yy_errmsg_dflt_ptr[] yy_err_tbl;
        protected int yy_err_tbl_max;

        public yy_err_lookup_tbl_obj(
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max)
        {
            yy_err_tbl = yy_new_err_tbl;
            yy_err_tbl_max = yy_new_err_tbl_max;

        }

        public yy_err_lookup_tbl_obj(
            yy_errmsg_dflt_ptr[] yy_new_err_tbl)
        {
            yy_err_tbl = yy_new_err_tbl;
            yy_err_tbl_max = 0;

        }

        public yy_err_lookup_tbl_obj()
        {
            yy_err_tbl = null;
            yy_err_tbl_max = 0;

        }

        public override yy_errmsg_ptr yy_err_lookup_msg(
            int yy_err_num)
        {
            if (yy_err_tbl == null)
            {
                return null;
            }
            int yy_low = 0;
            int yy_high = yy_err_tbl_max;
            int yy_mid = (yy_low + yy_high) >> 1;

            while (yy_low <= yy_high)
            {
                if (yy_err_num < yy_err_tbl[yy_mid].yy_errmsg_number())
                {
                    yy_high = yy_mid - 1;
                }
                else if (yy_err_tbl[yy_mid].yy_errmsg_number()
                        < yy_err_num)
                {
                    yy_low = yy_mid + 1;
                }
                else
                {
                    break;
                }
                yy_mid = (yy_low + yy_high) >> 1;
            }

            if (yy_mid < 0 || yy_err_tbl_max < yy_mid)
            {
                return null;
            }
            if (yy_err_num == yy_err_tbl[yy_mid].yy_errmsg_number())
            {
                return yy_err_tbl[yy_mid];
            }
            return null;

        }
    }

    public class yy_err_loc_obj : yy_loc_obj,
        yy_err_loc_ptr, yy_loc_ptr, yy_loc_print_ptr
    {
        public virtual void yy_err_pop_location()
        {
        }

        public virtual void yy_err_push_location(yy_loc_ptr yy_loc)
        {
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_loc_dflt_obj : yy_err_loc_obj
    {
        protected yy_loc_stack_ptr yy_err_loc_stack;

        public yy_err_loc_dflt_obj()
        {
            yy_err_loc_stack = new yy_loc_stack_obj();
        }

        public override void yy_err_pop_location()
        {
            if (yy_err_loc_stack != null)
            {
                yy_err_loc_stack.yy_loc_stack_pop();
            }
        }

        public override void yy_err_push_location(yy_loc_ptr yy_loc)
        {
            if (yy_err_loc_stack != null)
            {
                yy_err_loc_stack.yy_loc_stack_push(yy_loc);
            }
        }

        public override bool yy_loc_print_self(yy_err_ptr yy_this_err)
        {
            if (yy_err_loc_stack != null)
            {
                return ((yy_loc_print_ptr)yy_err_loc_stack).
                    yy_loc_print_self(yy_this_err);
            }
            return false;
        }
    }

    public class yy_err_min_display_obj : yy_err_min_display_ptr
    {
        public virtual int yy_err_min_severity_to_display()
        {
            return 0;
        }
        public virtual int yy_err_min_severity_to_display(
            int yy_new_err_min_severity_to_display)
        {
            return 0;
        }
        public virtual bool yy_err_severity_too_low_to_display(
            int yy_err_severity)
        {
            return false;
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_min_display_dflt_obj : yy_err_min_display_obj
    {
        protected int yy_this_err_min_severity_to_display;

        public yy_err_min_display_dflt_obj(
             int yy_new_err_min_severity_to_display)
        {
            yy_this_err_min_severity_to_display =
                yy_new_err_min_severity_to_display;

        }

        public yy_err_min_display_dflt_obj()
        {
            yy_this_err_min_severity_to_display = 0;

        }

        public override int yy_err_min_severity_to_display()
        {
            return yy_this_err_min_severity_to_display;

        }

        public override int yy_err_min_severity_to_display(
            int yy_new_err_min_severity_to_display)
        {
            yy_this_err_min_severity_to_display =
                yy_new_err_min_severity_to_display;
            return yy_this_err_min_severity_to_display;
        }

        public override bool yy_err_severity_too_low_to_display(
            int yy_err_severity)
        {
            if (yy_err_severity <
                yy_err_min_severity_to_display())
            {
                return true;
            }
            return false;

        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_min_display_redir_obj : yy_err_min_display_obj
    {
        protected yy_err_min_display_ptr yy_this_err_min_display_ptr;

        public yy_err_min_display_redir_obj(
            yy_err_min_display_ptr yy_new_err_min_display_ptr)
        {
            yy_this_err_min_display_ptr = yy_new_err_min_display_ptr;

        }

        public yy_err_min_display_redir_obj()
        {
            yy_this_err_min_display_ptr = null;

        }

        public yy_err_min_display_ptr yy_redir_err_min_display_ptr()
        {
            return yy_this_err_min_display_ptr;

        }

        public virtual yy_err_min_display_ptr
            yy_redir_err_min_display_ptr(
            yy_err_min_display_ptr yy_new_err_min_display_ptr)
        {
            yy_this_err_min_display_ptr = yy_new_err_min_display_ptr;
            return yy_this_err_min_display_ptr;

        }

        public override int yy_err_min_severity_to_display()
        {
            if (yy_this_err_min_display_ptr != null)
            {
                return yy_this_err_min_display_ptr.
                    yy_err_min_severity_to_display();
            }
            return 0;

        }

        public override int yy_err_min_severity_to_display(
            int yy_new_err_min_severity_to_display)
        {
            if (yy_this_err_min_display_ptr != null)
            {
                return yy_this_err_min_display_ptr.
                    yy_err_min_severity_to_display(
                    yy_new_err_min_severity_to_display);
            }
            return 0;

        }

        public override bool yy_err_severity_too_low_to_display(
            int yy_err_severity)
        {
            if (yy_this_err_min_display_ptr != null)
            {
                return yy_this_err_min_display_ptr.
                    yy_err_severity_too_low_to_display(
                    yy_err_severity);
            }
            return false;
        }
    }

    public class yy_err_max_errors_obj : yy_err_max_errors_ptr
    {
        public virtual int yy_err_max_errors_allowed()
        {
            return 0;
        }
        public virtual int yy_err_max_errors_allowed(
            int yy_new_err_max_errors_allowed)
        {
            return 0;
        }

        public virtual bool yy_err_max_errors_allowed_check(
            int yy_new_err_total_errors_found)
        {
            return false;
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_max_errors_dflt_obj : yy_err_max_errors_obj
    {
        protected int yy_this_err_max_errors_allowed;

        public yy_err_max_errors_dflt_obj(
             int yy_new_err_max_errors_allowed)
        {
            yy_this_err_max_errors_allowed =
                yy_new_err_max_errors_allowed;

        }

        public yy_err_max_errors_dflt_obj()
        {
            yy_this_err_max_errors_allowed = 0;

        }

        public override int yy_err_max_errors_allowed()
        {
            return yy_this_err_max_errors_allowed;

        }

        public override int yy_err_max_errors_allowed(
            int yy_new_err_max_errors_allowed)
        {
            yy_this_err_max_errors_allowed =
                yy_new_err_max_errors_allowed;
            return yy_this_err_max_errors_allowed;
        }

        public override bool yy_err_max_errors_allowed_check(
            int yy_new_err_total_errors_found)
        {
            if (yy_new_err_total_errors_found ==
                     (yy_this_err_max_errors_allowed + 1))
            {
                return true;
            }
            return false;

        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_max_errors_redir_obj : yy_err_max_errors_obj
    {
        protected yy_err_max_errors_ptr yy_this_err_max_errors_ptr;

        public yy_err_max_errors_redir_obj(
            yy_err_max_errors_ptr yy_new_err_max_errors_ptr)
        {
            yy_this_err_max_errors_ptr = yy_new_err_max_errors_ptr;

        }

        public yy_err_max_errors_redir_obj()
        {
            yy_this_err_max_errors_ptr = null;

        }

        public yy_err_max_errors_ptr yy_redir_err_max_errors_ptr()
        {
            return yy_this_err_max_errors_ptr;

        }

        public virtual yy_err_max_errors_ptr
            yy_redir_err_max_errors_ptr(
            yy_err_max_errors_ptr yy_new_err_max_errors_ptr)
        {
            yy_this_err_max_errors_ptr = yy_new_err_max_errors_ptr;
            return yy_this_err_max_errors_ptr;

        }

        public override int yy_err_max_errors_allowed()
        {
            if (yy_this_err_max_errors_ptr != null)
            {
                return yy_this_err_max_errors_ptr.
                    yy_err_max_errors_allowed();
            }
            return 0;

        }

        public override int yy_err_max_errors_allowed(
            int yy_new_err_max_errors_allowed)
        {
            if (yy_this_err_max_errors_ptr != null)
            {
                return yy_this_err_max_errors_ptr.
                    yy_err_max_errors_allowed(
                    yy_new_err_max_errors_allowed);
            }
            return 0;

        }

        public override bool yy_err_max_errors_allowed_check(
            int yy_new_err_total_errors_found)
        {
            if (yy_this_err_max_errors_ptr != null)
            {
                return yy_this_err_max_errors_ptr.
                    yy_err_max_errors_allowed_check(
                    yy_new_err_total_errors_found);
            }
            return false;
        }
    }

    public class yy_err_min_fail_obj : yy_err_min_fail_ptr
    {
        public virtual int yy_err_min_severity_to_fail()
        {
            return 0;
        }
        public virtual int yy_err_min_severity_to_fail(
            int yy_new_err_min_severity_to_fail)
        {
            return 0;
        }

        public virtual bool yy_err_severity_too_low_to_fail(
            int yy_err_severity)
        {
            return false;
        }
    }

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_err_min_fail_dflt_obj : yy_err_min_fail_obj
    {
        protected int yy_this_err_min_severity_to_fail;

        public yy_err_min_fail_dflt_obj(
             int yy_new_err_min_severity_to_fail)
        {
            yy_this_err_min_severity_to_fail =
                yy_new_err_min_severity_to_fail;

        }

        public yy_err_min_fail_dflt_obj()
        {
            yy_this_err_min_severity_to_fail = 0;

        }

        public override int yy_err_min_severity_to_fail()
        {
            return yy_this_err_min_severity_to_fail;

        }

        public override int yy_err_min_severity_to_fail(
            int yy_new_err_min_severity_to_fail)
        {
            yy_this_err_min_severity_to_fail =
                yy_new_err_min_severity_to_fail;
            return yy_this_err_min_severity_to_fail;
        }

        public override bool yy_err_severity_too_low_to_fail(
            int yy_err_severity)
        {
            if (yy_err_severity <
                yy_err_min_severity_to_fail())
            {
                return true;
            }
            return false;

        }
    }
}
