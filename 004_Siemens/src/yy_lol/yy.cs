using System.CodeDom.Compiler;
using System.IO;

namespace yy_lol
{
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_min_fail_redir_obj
	{
		protected yy_err_min_fail_ptr yy_this_err_min_fail_ptr;

		public yy_err_min_fail_redir_obj(yy_err_min_fail_ptr yy_new_err_min_fail_ptr)
		{
			this.yy_this_err_min_fail_ptr = yy_new_err_min_fail_ptr;
		}

		public yy_err_min_fail_redir_obj()
		{
			this.yy_this_err_min_fail_ptr = null;
		}

		public yy_err_min_fail_ptr yy_redir_err_min_fail_ptr()
		{
			return this.yy_this_err_min_fail_ptr;
		}

		public virtual yy_err_min_fail_ptr yy_redir_err_min_fail_ptr(yy_err_min_fail_ptr yy_new_err_min_fail_ptr)
		{
			this.yy_this_err_min_fail_ptr = yy_new_err_min_fail_ptr;
			return this.yy_this_err_min_fail_ptr;
		}

		public virtual int yy_err_min_severity_to_fail()
		{
			if (this.yy_this_err_min_fail_ptr != null)
			{
				return this.yy_this_err_min_fail_ptr.yy_err_min_severity_to_fail();
			}

			return 0;
		}

		public virtual int yy_err_min_severity_to_fail(int yy_new_err_min_severity_to_fail)
		{
			if (this.yy_this_err_min_fail_ptr != null)
			{
				return this.yy_this_err_min_fail_ptr.
						   yy_err_min_severity_to_fail(yy_new_err_min_severity_to_fail);
			}

			return 0;
		}

		public virtual bool yy_err_severity_too_low_to_fail(int yy_err_severity)
		{
			return this.yy_this_err_min_fail_ptr != null &&
				   this.yy_this_err_min_fail_ptr.yy_err_severity_too_low_to_fail(yy_err_severity);
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_errmsg_cache_obj : yy_errmsg_dflt_obj, yy_errmsg_cache_ptr
	{
		protected yy_errmsg_cache_ptr yy_less_ptr;
		protected yy_errmsg_cache_ptr yy_more_ptr;
		protected yy_errmsg_cache_ptr yy_par_ptr;

		public yy_errmsg_cache_obj(int yy_new_errmsg_number, int yy_new_errmsg_severity,
								   string yy_new_errmsg_format, yy_errmsg_cache_ptr yy_new_less_ptr,
								   yy_errmsg_cache_ptr yy_new_more_ptr,
								   yy_errmsg_cache_ptr yy_new_par_ptr) :
			base(yy_new_errmsg_number, yy_new_errmsg_severity, yy_new_errmsg_format)
		{
			this.yy_less_ptr = yy_new_less_ptr;
			this.yy_more_ptr = yy_new_more_ptr;
			this.yy_par_ptr = yy_new_par_ptr;
		}

		public yy_errmsg_cache_obj(int yy_new_errmsg_number, int yy_new_errmsg_severity,
								   string yy_new_errmsg_format, yy_errmsg_cache_ptr yy_new_less_ptr,
								   yy_errmsg_cache_ptr yy_new_more_ptr) : base(yy_new_errmsg_number,
																			   yy_new_errmsg_severity,
																			   yy_new_errmsg_format)
		{
			this.yy_less_ptr = yy_new_less_ptr;
			this.yy_more_ptr = yy_new_more_ptr;
			this.yy_par_ptr = null;
		}

		public yy_errmsg_cache_obj(int yy_new_errmsg_number, int yy_new_errmsg_severity,
								   string yy_new_errmsg_format,
								   yy_errmsg_cache_ptr yy_new_less_ptr) : base(yy_new_errmsg_number,
																			   yy_new_errmsg_severity,
																			   yy_new_errmsg_format)
		{
			this.yy_less_ptr = yy_new_less_ptr;
			this.yy_more_ptr = null;
			this.yy_par_ptr = null;
		}

		public yy_errmsg_cache_obj(int yy_new_errmsg_number, int yy_new_errmsg_severity,
								   string yy_new_errmsg_format) : base(yy_new_errmsg_number,
																	   yy_new_errmsg_severity,
																	   yy_new_errmsg_format)
		{
			this.yy_less_ptr = null;
			this.yy_more_ptr = null;
			this.yy_par_ptr = null;
		}

		public yy_errmsg_cache_obj(int yy_new_errmsg_number, int yy_new_errmsg_severity) : base(
			yy_new_errmsg_number, yy_new_errmsg_severity, "")
		{
			this.yy_less_ptr = null;
			this.yy_more_ptr = null;
			this.yy_par_ptr = null;
		}

		public yy_errmsg_cache_obj(int yy_new_errmsg_number) : base(yy_new_errmsg_number, 0, "")
		{
			this.yy_less_ptr = null;
			this.yy_more_ptr = null;
			this.yy_par_ptr = null;
		}

		public yy_errmsg_cache_obj()
		{
			this.yy_less_ptr = null;
			this.yy_more_ptr = null;
			this.yy_par_ptr = null;
		}

		public yy_errmsg_cache_ptr yy_errmsg_less_ptr()
		{
			return this.yy_less_ptr;
		}

		public virtual yy_errmsg_cache_ptr yy_errmsg_less_ptr(yy_errmsg_cache_ptr yy_new_less_ptr)
		{
			return this.yy_less_ptr = yy_new_less_ptr;
		}

		public yy_errmsg_cache_ptr yy_errmsg_more_ptr()
		{
			return this.yy_more_ptr;
		}

		public virtual yy_errmsg_cache_ptr yy_errmsg_more_ptr(yy_errmsg_cache_ptr yy_new_more_ptr)
		{
			return this.yy_more_ptr = yy_new_more_ptr;
		}

		public yy_errmsg_cache_ptr yy_errmsg_parent_ptr()
		{
			return this.yy_par_ptr;
		}

		public virtual yy_errmsg_cache_ptr yy_errmsg_parent_ptr(yy_errmsg_cache_ptr yy_new_par_ptr)
		{
			return this.yy_par_ptr = yy_new_par_ptr;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_errmsg_dflt_obj : yy_errmsg_obj, yy_errmsg_dflt_ptr
	{
		protected int yy_errmsg_num;
		protected int yy_errmsg_sev;
		protected string yy_errmsg_fmt;

		public yy_errmsg_dflt_obj(int yy_new_errmsg_num, int yy_new_errmsg_sev, string yy_new_errmsg_fmt)
		{
			this.yy_errmsg_num = yy_new_errmsg_num;
			this.yy_errmsg_sev = yy_new_errmsg_sev;
			this.yy_errmsg_fmt = yy_new_errmsg_fmt;
		}

		public yy_errmsg_dflt_obj(int yy_new_errmsg_num, int yy_new_errmsg_sev)
		{
			this.yy_errmsg_num = yy_new_errmsg_num;
			this.yy_errmsg_sev = yy_new_errmsg_sev;
			this.yy_errmsg_fmt = "";
		}

		public yy_errmsg_dflt_obj(int yy_new_errmsg_num)
		{
			this.yy_errmsg_num = yy_new_errmsg_num;
			this.yy_errmsg_sev = 0;
			this.yy_errmsg_fmt = "";
		}

		public yy_errmsg_dflt_obj()
		{
			this.yy_errmsg_num = 0;
			this.yy_errmsg_sev = 0;
			this.yy_errmsg_fmt = "";
		}

		public override string yy_errmsg_format()
		{
			return this.yy_errmsg_fmt;
		}

		public virtual int yy_errmsg_number()
		{
			return this.yy_errmsg_num;
		}

		public override int yy_errmsg_severity()
		{
			return this.yy_errmsg_sev;
		}
	}

	public class yy_errmsg_obj : yy_errmsg_ptr
	{
		public virtual string yy_errmsg_format()
		{
			return null;
		}

		public virtual int yy_errmsg_severity()
		{
			return 0;
		}

		public virtual bool yy_errmsg_valid_obj()
		{
			return true;
		}
	}

	public class yy_err_max_warnings_obj : yy_err_max_warnings_ptr
	{
		public virtual int yy_err_max_warnings_allowed()
		{
			return 0;
		}

		public virtual int yy_err_max_warnings_allowed(int yy_new_err_max_warnings_allowed)
		{
			return 0;
		}

		public virtual bool yy_err_max_warnings_allowed_check(int yy_new_err_total_warnings_found)
		{
			return false;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_max_warnings_dflt_obj : yy_err_max_warnings_obj
	{
		protected int yy_this_err_max_warnings_allowed;

		public yy_err_max_warnings_dflt_obj(int yy_new_err_max_warnings_allowed)
		{
			this.yy_this_err_max_warnings_allowed = yy_new_err_max_warnings_allowed;
		}

		public yy_err_max_warnings_dflt_obj()
		{
			this.yy_this_err_max_warnings_allowed = 0;
		}

		public override int yy_err_max_warnings_allowed()
		{
			return this.yy_this_err_max_warnings_allowed;
		}

		public override int yy_err_max_warnings_allowed(int yy_new_err_max_warnings_allowed)
		{
			this.yy_this_err_max_warnings_allowed = yy_new_err_max_warnings_allowed;
			return this.yy_this_err_max_warnings_allowed;
		}

		public override bool yy_err_max_warnings_allowed_check(int yy_new_err_total_warnings_found)
		{
			if (yy_new_err_total_warnings_found == this.yy_this_err_max_warnings_allowed + 1)
			{
				return true;
			}

			return false;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_max_warnings_redir_obj : yy_err_max_warnings_obj
	{
		protected yy_err_max_warnings_ptr yy_this_err_max_warnings_ptr;

		public yy_err_max_warnings_redir_obj(yy_err_max_warnings_ptr yy_new_err_max_warnings_ptr)
		{
			this.yy_this_err_max_warnings_ptr = yy_new_err_max_warnings_ptr;
		}

		public yy_err_max_warnings_redir_obj()
		{
			this.yy_this_err_max_warnings_ptr = null;
		}

		public override int yy_err_max_warnings_allowed()
		{
			if (this.yy_this_err_max_warnings_ptr != null)
			{
				return this.yy_this_err_max_warnings_ptr.yy_err_max_warnings_allowed();
			}

			return 0;
		}

		public override int yy_err_max_warnings_allowed(int yy_new_err_max_warnings_allowed)
		{
			if (this.yy_this_err_max_warnings_ptr != null)
			{
				return this.yy_this_err_max_warnings_ptr.
						   yy_err_max_warnings_allowed(yy_new_err_max_warnings_allowed);
			}

			return 0;
		}

		public override bool yy_err_max_warnings_allowed_check(int yy_new_err_total_warnings_found)
		{
			return this.yy_this_err_max_warnings_ptr != null &&
				   this.yy_this_err_max_warnings_ptr.
						yy_err_max_warnings_allowed_check(yy_new_err_total_warnings_found);
		}

		public virtual yy_err_max_warnings_ptr yy_redir_err_max_warnings_ptr(
			yy_err_max_warnings_ptr yy_new_err_max_warnings_ptr)
		{
			this.yy_this_err_max_warnings_ptr = yy_new_err_max_warnings_ptr;
			return this.yy_this_err_max_warnings_ptr;
		}

		public yy_err_max_warnings_ptr yy_redir_err_max_warnings_ptr()
		{
			return this.yy_this_err_max_warnings_ptr;
		}
	}

	public class yy_err_printf_obj : yy_err_printf_ptr
	{
		public virtual bool yy_err_vprintf(string yy_err_fmt, params object[] yy_err_args)
		{
			return false;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_printf_dflt_obj : yy_err_printf_obj
	{
		protected yy_err_ptr yy_this_err_ptr;

		public yy_err_printf_dflt_obj(yy_err_ptr yy_new_err_ptr)
		{
			this.yy_this_err_ptr = yy_new_err_ptr;
		}

		public yy_err_printf_dflt_obj() : this((yy_err_ptr) null)
		{
		}

		public override bool yy_err_vprintf(string yy_err_fmt, params object[] yy_err_args)
		{
			if (this.yy_this_err_ptr == null)
			{
				return false;
			}

			string yy_err_msg_str_0;
			var yy_err_convert_fmt = 0;
			var yy_err_index = 0;

			if (yy_err_fmt.IndexOf("%") == -1)
			{
				if (yy_err_fmt.IndexOf("{") != -1)
				{
					yy_err_msg_str_0 = string.Format(yy_err_fmt, yy_err_args);
				}
				else
				{
					yy_err_msg_str_0 = yy_err_fmt;
				}

				yy_err_convert_fmt = 1;
			}
			else
			{
				int yy_err_index_str = 0;
				string yy_err_convert_str = "";

				while (0 <= (yy_err_index = yy_err_fmt.IndexOf("%")))
				{
					if (yy_err_index == yy_err_fmt.Length - 1)
					{
						yy_err_convert_fmt = 0;
						return false;
					}

					// Check for the '%' escape character
					switch (yy_err_fmt[yy_err_index + 1])
					{
						case '%':
							yy_err_convert_str =
								yy_err_convert_str + yy_err_fmt.Substring(0, yy_err_index + 1);
							yy_err_fmt = yy_err_fmt.Substring(yy_err_index + 2);
							continue;

						case 's':
						case 'd':
						case 'c':
						case 'u':
						case 'x':
							break;

						default:
							yy_err_convert_fmt = 0;
							return false;
					}

					// Check for error
					if (yy_err_args.Length <= yy_err_index_str)
					{
						yy_err_convert_fmt = 0;
						return false;
					}

					// Convert characters before %
					if (0 < yy_err_index)
					{
						yy_err_convert_str = yy_err_convert_str + yy_err_fmt.Substring(0, yy_err_index);
					}

					yy_err_convert_str = yy_err_convert_str + "{" + yy_err_index_str + "}";
					yy_err_index_str++;
					yy_err_fmt = yy_err_fmt.Substring(yy_err_index + 2);
				}

				yy_err_convert_str = yy_err_convert_str + yy_err_fmt;

				yy_err_msg_str_0 = string.Format(yy_err_convert_str, yy_err_args);
				yy_err_convert_fmt = 1;
			}

			if (yy_err_convert_fmt == 0)
			{
				return false;
			}

			return 0 != this.yy_this_err_ptr.yy_err_puts(yy_err_msg_str_0);
		}

		protected enum yy_err_msg_max_enum
		{
			yy_err_msg_max_ = 1024
		}
	}

	public class yy_err_puts_obj : yy_err_atomic_hook_base_obj, yy_err_puts_ptr
	{
		public virtual int yy_err_puts(string yy_text)
		{
			return 0;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_puts_cstream_obj : yy_err_puts_obj
	{
		protected Stream yy_err_puts_cstream;
		protected TextWriter yy_err_puts_cstream_writer;

		public yy_err_puts_cstream_obj(Stream yy_new_err_puts_cstream,
									   TextWriter yy_new_err_puts_cstream_writer)
		{
			this.yy_err_puts_cstream = yy_new_err_puts_cstream;
			this.yy_err_puts_cstream_writer = yy_new_err_puts_cstream_writer;
		}

		public yy_err_puts_cstream_obj(Stream yy_new_err_puts_cstream)
		{
			this.yy_err_puts_cstream = yy_new_err_puts_cstream;

			if (this.yy_err_puts_cstream != null)
			{
				this.yy_err_puts_cstream_writer = new StreamWriter(this.yy_err_puts_cstream);
			}
			else
			{
				this.yy_err_puts_cstream_writer = null;
			}
		}

		public yy_err_puts_cstream_obj(TextWriter yy_new_err_puts_cstream_writer)
		{
			this.yy_err_puts_cstream = null;
			this.yy_err_puts_cstream_writer = yy_new_err_puts_cstream_writer;
		}

		public yy_err_puts_cstream_obj() : this((Stream) null)
		{
		}

		public Stream yy_err_output_cstream()
		{
			return this.yy_err_puts_cstream;
		}

		public virtual Stream yy_err_output_cstream(Stream yy_new_err_puts_cstream)
		{
			return this.yy_err_puts_cstream = yy_new_err_puts_cstream;
		}

		public TextWriter yy_err_output_cstream_writer()
		{
			return this.yy_err_puts_cstream_writer;
		}

		public virtual TextWriter yy_err_output_cstream_writer(TextWriter yy_new_err_puts_cstream_writer)
		{
			return this.yy_err_puts_cstream_writer = yy_new_err_puts_cstream_writer;
		}

		public override int yy_err_puts(string yy_text)
		{
			if (this.yy_err_puts_cstream_writer == null)
			{
				if (this.yy_err_puts_cstream != null)
				{
					this.yy_err_puts_cstream_writer = new StreamWriter(this.yy_err_puts_cstream);
				}

				if (this.yy_err_puts_cstream_writer == null)
				{
					return 0;
				}
			}

			this.yy_err_puts_cstream_writer.Write(yy_text);
			this.yy_err_puts_cstream_writer.Flush();

			return 1;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_puts_redir_obj : yy_err_atomic_redir_obj, yy_err_puts_ptr
	{
		protected yy_err_puts_ptr yy_this_err_puts_to_print_to_ptr;

		public yy_err_puts_redir_obj(yy_err_puts_ptr yy_new_err_puts_to_print_to_ptr,
									 yy_err_atomic_ptr yy_new_err_atomic_hook_stack_ptr) : base(
			yy_new_err_atomic_hook_stack_ptr)
		{
			this.yy_this_err_puts_to_print_to_ptr = yy_new_err_puts_to_print_to_ptr;
		}

		public yy_err_puts_redir_obj(yy_err_puts_ptr yy_new_err_puts_to_print_to_ptr)
		{
			this.yy_this_err_puts_to_print_to_ptr = yy_new_err_puts_to_print_to_ptr;
		}

		public yy_err_puts_redir_obj()
		{
			this.yy_this_err_puts_to_print_to_ptr = null;
		}

		public yy_err_puts_ptr yy_err_puts_to_print_to_ptr()
		{
			return this.yy_this_err_puts_to_print_to_ptr;
		}

		public virtual yy_err_puts_ptr yy_err_puts_to_print_to_ptr(
			yy_err_puts_ptr yy_new_err_puts_to_print_to_ptr)
		{
			this.yy_this_err_puts_to_print_to_ptr = yy_new_err_puts_to_print_to_ptr;

			if (this.yy_this_err_puts_to_print_to_ptr == null)
			{
				return null;
			}

			if (this.yy_err_atomic_hook_stack_ptr() != null)
			{
				yy_err_atomic_hook_ptr yy_my_yy_err_atomic_hook_ptr =
						this.yy_this_err_puts_to_print_to_ptr.yy_err_is_atomic_hook_obj();

				if (yy_my_yy_err_atomic_hook_ptr != null)
				{
					this.yy_err_atomic_push_hook(yy_my_yy_err_atomic_hook_ptr);
				}
			}

			return this.yy_this_err_puts_to_print_to_ptr;
		}

		public override yy_err_atomic_ptr yy_err_atomic_hook_stack_ptr(
			yy_err_atomic_ptr yy_new_err_atomic_hook_stack_ptr)
		{
			base.yy_err_atomic_hook_stack_ptr(yy_new_err_atomic_hook_stack_ptr);

			if (base.yy_err_atomic_hook_stack_ptr() == null)
			{
				return null;
			}

			if (this.yy_this_err_puts_to_print_to_ptr != null)
			{
				yy_err_atomic_hook_ptr yy_my_yy_err_atomic_hook_ptr =
						this.yy_this_err_puts_to_print_to_ptr.yy_err_is_atomic_hook_obj();

				if (yy_my_yy_err_atomic_hook_ptr != null)
				{
					base.yy_err_atomic_push_hook(yy_my_yy_err_atomic_hook_ptr);
				}
			}

			return this.yy_err_atomic_hook_stack_ptr();
		}

		public virtual int yy_err_puts(string yy_text)
		{
			if (this.yy_this_err_puts_to_print_to_ptr == null)
			{
				return 0;
			}

			return this.yy_this_err_puts_to_print_to_ptr.yy_err_puts(yy_text);
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class ostream
	{
		public static ostream cout;
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_puts_stream_obj : yy_err_puts_obj
	{
		protected ostream yy_err_puts_stream;

		public yy_err_puts_stream_obj(ostream yy_new_err_puts_stream)
		{
			this.yy_err_puts_stream = yy_new_err_puts_stream;
		}

		public yy_err_puts_stream_obj()
		{
			this.yy_err_puts_stream = null;
		}

		public ostream yy_err_output_stream()
		{
			return this.yy_err_puts_stream;
		}

		public virtual ostream yy_err_output_stream(ostream yy_new_err_puts_stream)
		{
			return this.yy_err_puts_stream = yy_new_err_puts_stream;
		}

		public override int yy_err_puts(string yy_text)
		{
			_ = this.yy_err_puts_stream;
			return 0;
		}
	}

	public class yy_err_report_obj : yy_const, yy_err_report_ptr
	{
		public virtual bool yy_err_vreport(int yy_err_num, params object[] yy_err_args)
		{
			return false;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_report_dflt_obj : yy_err_report_obj
	{
		protected yy_err_redir_ptr yy_this_err_ptr;

		public yy_err_report_dflt_obj(yy_err_redir_ptr yy_new_err_ptr)
		{
			this.yy_this_err_ptr = yy_new_err_ptr;
		}

		public yy_err_report_dflt_obj() : this((yy_err_redir_ptr) null)
		{
		}

		public override bool yy_err_vreport(int yy_err_num, params object[] yy_err_args)
		{
			var yy_my_errmsg_ptr =
					this.yy_this_err_ptr.yy_err_lookup_msg(yy_err_num);

			if (yy_my_errmsg_ptr == null)
			{
				return false;
			}

			var yy_err_severity = yy_my_errmsg_ptr.yy_errmsg_severity();

			if (this.yy_this_err_ptr.yy_err_severity_too_low_to_display(yy_err_severity))
			{
				this.yy_this_err_ptr.yy_err_lookup_msg_done(yy_my_errmsg_ptr);
				return false;
			}

			if (0 <= yy_err_num)
			{
				if (1 < yy_err_severity)
				{
					if (6 < yy_err_severity)
					{
						yy_err_severity = 6;
					}

					this.yy_this_err_ptr.yy_err_highest_severity_found_update(yy_err_severity);
					this.yy_this_err_ptr.yy_err_total_errors_found(
							this.yy_this_err_ptr.yy_err_total_errors_found() + 1);

					if (this.yy_this_err_ptr.yy_err_max_errors_allowed_check())
					{
						this.yy_this_err_ptr.yy_err_lookup_msg_done(yy_my_errmsg_ptr);
						this.yy_this_err_ptr.yy_err_fatal_error(yy_err_num_max_errs_,
																this.yy_this_err_ptr.
																	yy_err_max_errors_allowed());
						return false;
					}
				}
				else if (yy_err_severity == 1)
				{
					this.yy_this_err_ptr.yy_err_highest_severity_found_update(yy_err_severity);
					this.yy_this_err_ptr.yy_err_total_warnings_found(
							this.yy_this_err_ptr.yy_err_total_warnings_found() + 1);

					if (this.yy_this_err_ptr.yy_err_max_warnings_allowed_check())
					{
						this.yy_this_err_ptr.yy_err_lookup_msg_done(yy_my_errmsg_ptr);
						this.yy_this_err_ptr.yy_err_report(yy_err_num_max_warns_,
														   this.yy_this_err_ptr.
															   yy_err_max_warnings_allowed());
						return false;
					}
				}
				else
				{
					yy_err_severity = 0;
				}
			}

			this.yy_this_err_ptr.yy_err_atomic_start();

			if (0 <= yy_err_num)
			{
				this.yy_this_err_ptr.yy_loc_print_self(this.yy_this_err_ptr);

				var yy_err_severity_msg_ptr =
						this.yy_this_err_ptr.yy_err_lookup_msg(-yy_err_severity -
															   1);

				yy_err.yy_err_number_string(out var yy_my_string, yy_err_num);

				if (yy_err_severity_msg_ptr == null)
				{
					this.yy_this_err_ptr.yy_err_printf(yy_const.yy_err_severity_msg[yy_err_severity],
													   yy_my_string);
				}
				else
				{
					this.yy_this_err_ptr.yy_err_printf(yy_err_severity_msg_ptr.yy_errmsg_format(),
													   yy_my_string);
				}

				this.yy_this_err_ptr.yy_err_lookup_msg_done(yy_err_severity_msg_ptr);
			}

			var yy_err_vprintf_result =
					this.yy_this_err_ptr.yy_err_vprintf(yy_my_errmsg_ptr.yy_errmsg_format(),
														yy_err_args);

			this.yy_this_err_ptr.yy_err_lookup_msg_done(yy_my_errmsg_ptr);

			if (0 <= yy_err_num)
			{
				this.yy_this_err_ptr.yy_err_puts("\n");
			}

			this.yy_this_err_ptr.yy_err_atomic_end();

			if (5 <= yy_err_severity)
			{
				this.yy_this_err_ptr.yy_err_fatal_error();
				return false;
			}

			if (3 <= yy_err_severity)
			{
				this.yy_this_err_ptr.yy_err_fatal_error(yy_err_num_abort_);
				return false;
			}

			return yy_err_vprintf_result;
		}
	}

	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_err_obj : yy_err_atomic_obj, yy_err_ptr, yy_err_exit_ptr, yy_err_loc_ptr, yy_loc_print_ptr,
							  yy_err_printf_ptr, yy_err_puts_ptr,
							  yy_err_report_ptr, yy_err_syntax_assist_ptr
	{
		protected yy_loc_ptr yy_prev;

		public yy_err_obj()
		{
			yy_err.yy_err_first_failsafe_obj(this);
		}

		public virtual bool yy_err_printf(string yy_err_fmt, params object[] yy_err_args)
		{
			var yy_my_yy_err_report_result = this.yy_err_vprintf(yy_err_fmt, yy_err_args);

			return yy_my_yy_err_report_result;
		}

		public virtual bool yy_err_report(int yy_err_num, params object[] yy_err_args)
		{
			var yy_my_yy_err_report_result = this.yy_err_vreport(yy_err_num, yy_err_args);

			return yy_my_yy_err_report_result;
		}

		public string yy_err_number_string(out string yy_string_val, int yy_int_val)
		{
			return yy_err.yy_err_number_string(out yy_string_val, yy_int_val);
		}

		public string yy_err_number_string(int yy_int_val)
		{
			return yy_err.yy_err_number_string(yy_int_val);
		}

		public virtual yy_err_ptr yy_err_self(yy_err_ptr yy_new)
		{
			if (yy_new != null)
			{
				return yy_new;
			}

			return this;
		}

		public virtual yy_err_ptr yy_err_self()
		{
			return this;
		}

		public virtual void yy_err_exit()
		{
		}

		public virtual yy_err_redir_ptr yy_err_exit_redir_ptr()
		{
			return null;
		}

		public virtual yy_err_redir_ptr yy_err_exit_redir_ptr(
			yy_err_redir_ptr yy_new_this_err_ptr)
		{
			return null;
		}

		public virtual void yy_err_pop_location()
		{
		}

		public virtual void yy_err_push_location(yy_loc_ptr yy_loc)
		{
		}

		public virtual bool yy_err_vprintf(string yy_err_fmt, params object[] yy_err_args)
		{
			return false;
		}

		public virtual int yy_err_puts(string yy_text)
		{
			return 0;
		}

		public virtual bool yy_err_vreport(int yy_err_num, params object[] yy_err_args)
		{
			return false;
		}

		public virtual int yy_err_syntax_assist(int yy_err_num)
		{
			return 0;
		}

		public virtual yy_err_atomic_hook_ptr yy_err_is_atomic_hook_obj()
		{
			return null;
		}

		public virtual bool yy_loc_print_self(yy_err_ptr yy_this_err)
		{
			return false;
		}

		public virtual bool yy_loc_print_self()
		{
			return false;
		}

		public virtual yy_loc_ptr yy_loc_prev()
		{
			return this.yy_prev;
		}

		public virtual yy_loc_ptr yy_loc_prev(yy_loc_ptr yy_new_prev)
		{
			return this.yy_prev = yy_new_prev;
		}
	}
}
