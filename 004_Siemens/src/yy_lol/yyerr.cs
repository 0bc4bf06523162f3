namespace yy_lol {
  /// <summary>
  /// A simple borland/MSDOS console type interface
  /// with error line/col messages
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
  public class yy_err_cstream_obj : yy_lol.yy_err_gen_obj,
		yy_lol.yy_err_cstream_ptr
  {
    public yy_err_cstream_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max,
		System.IO.Stream yy_new_err_puts_cstream,
		System.IO.TextWriter yy_new_err_puts_cstream_writer) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl,
		yy_new_syna_tbl_max,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(yy_new_err_puts_cstream,
			yy_new_err_puts_cstream_writer))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public yy_err_cstream_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max,
		System.IO.Stream yy_new_err_puts_cstream) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl,
		yy_new_syna_tbl_max,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(yy_new_err_puts_cstream))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public yy_err_cstream_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max,
		System.IO.TextWriter yy_new_err_puts_cstream_writer) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl,
		yy_new_syna_tbl_max,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(yy_new_err_puts_cstream_writer))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public yy_err_cstream_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl,
		yy_new_syna_tbl_max,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(System.Console.Error))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public yy_err_cstream_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl, 0,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(System.Console.Error))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public yy_err_cstream_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, null, 0,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(System.Console.Error))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public yy_err_cstream_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl) :
	base(yy_new_err_tbl, 0, null, 0,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(System.Console.Error))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public yy_err_cstream_obj() :
	base(null, 0, null, 0,
		new yy_err_exit_dflt_obj(null),
		new yy_err_puts_cstream_obj(System.Console.Error))
    {
      yy_this_err_exit_redir_obj.
		yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr(this);
    }

    public System.IO.Stream yy_err_output_cstream()
    {
      yy_lol.yy_err_puts_cstream_obj wucd = null;

      wucd = (yy_this_err_puts_redir_obj.
		yy_err_puts_to_print_to_ptr() as yy_lol.yy_err_puts_cstream_obj);

      return(wucd.yy_err_output_cstream());
    }

    public virtual System.IO.Stream yy_err_output_cstream(
	System.IO.Stream yy_new_err_puts_cstream)
    {
      yy_lol.yy_err_puts_cstream_obj wucd = null;

      wucd = (yy_this_err_puts_redir_obj.
		yy_err_puts_to_print_to_ptr() as yy_lol.yy_err_puts_cstream_obj);

      return(wucd.yy_err_output_cstream(yy_new_err_puts_cstream));
    }

    public System.IO.TextWriter yy_err_output_cstream_writer()
    {
      yy_lol.yy_err_puts_cstream_obj wucd = null;

      wucd = (yy_this_err_puts_redir_obj.
		yy_err_puts_to_print_to_ptr() as yy_lol.yy_err_puts_cstream_obj);

      return(wucd.
		yy_err_output_cstream_writer());
    }

    public virtual System.IO.TextWriter yy_err_output_cstream_writer(
	System.IO.TextWriter yy_new_err_puts_cstream)
    {
      yy_lol.yy_err_puts_cstream_obj wucd = null;

      wucd = (yy_this_err_puts_redir_obj.
		yy_err_puts_to_print_to_ptr() as yy_lol.yy_err_puts_cstream_obj);

      return(wucd.
		yy_err_output_cstream_writer(yy_new_err_puts_cstream));
    }
  }

  /// <summary>
  /// Default basic error handling class
  /// borland style via console I/O
  /// defaults to displaying ERROR only
  /// Fail on 1st ERROR
  /// up 25 ERRORs
  /// and displays upto 100 WARNINGs
  /// </summary>
  [System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
  public class yy_err_dflt_obj : yy_lol.yy_err_cstream_obj,
		yy_lol.yy_err_dflt_ptr
  {
    protected enum yy_err_fmt_max_enum
    {
      yy_err_fmt_max_ = 1024
    }

    protected yy_lol.yy_err_lookup_file_obj yy_this_err_lookup_file_obj;
    protected yy_lol.yy_syna_lookup_file_obj yy_this_syna_lookup_file_obj;

    public yy_err_dflt_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max,
		System.IO.Stream yy_cstream) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl,
		yy_new_syna_tbl_max, yy_cstream)
    {
      yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj(yy_err_self(),
		yy_new_err_tbl, yy_new_err_tbl_max);
      yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
		yy_err_self(),
		yy_new_syna_tbl, yy_new_syna_tbl_max);
    }

    public yy_err_dflt_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl,
		yy_new_syna_tbl_max, System.Console.Error)
    {
      yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj(yy_err_self(),
		yy_new_err_tbl, yy_new_err_tbl_max);
      yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
		yy_err_self(),
		yy_new_syna_tbl, yy_new_syna_tbl_max);
    }

    public yy_err_dflt_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_lol.yy_synamsg_dflt_ptr[] yy_new_syna_tbl) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, yy_new_syna_tbl, 0,
		System.Console.Error)
    {
      yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj(yy_err_self(),
		yy_new_err_tbl, yy_new_err_tbl_max);
      yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
		yy_err_self(),
		yy_new_syna_tbl);
    }

    public yy_err_dflt_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max) :
	base(yy_new_err_tbl, yy_new_err_tbl_max, null, 0,
		System.Console.Error)
    {
      yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj(yy_err_self(),
		yy_new_err_tbl, yy_new_err_tbl_max);
      yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
		yy_err_self());
    }

    public yy_err_dflt_obj(yy_lol.yy_errmsg_dflt_ptr[] yy_new_err_tbl) :
	base(yy_new_err_tbl, 0, null, 0, System.Console.Error)
    {
      yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj(yy_err_self(),
		yy_new_err_tbl);
      yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
		yy_err_self());
    }

    public yy_err_dflt_obj() :
	base(null, 0, null, 0, System.Console.Error)
    {
      yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj(yy_err_self());
      yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
		yy_err_self());
    }

    public string yy_err_filename()
    {
      return(yy_this_err_lookup_file_obj.yy_err_filename());
    }

    public virtual string yy_err_filename(string yy_new_filename)
    {
      return(yy_this_err_lookup_file_obj.yy_err_filename(yy_new_filename));
    }

    public string yy_err_syna_filename()
    {
      return(yy_this_syna_lookup_file_obj.yy_err_syna_filename());
    }

    public virtual string yy_err_syna_filename(string yy_new_filename)
    {
      return(yy_this_syna_lookup_file_obj.yy_err_syna_filename(
		yy_new_filename));
    }
  }

  /// <summary>
  /// A generic error handling class
  /// allows any combination of a lookup method,
  /// how to print, and is able to handle error counts
  /// </summary>
  public class yy_err_gen_obj : yy_lol.yy_err_redir_obj,
		yy_lol.yy_err_gen_ptr
  {
    public yy_err_gen_obj(yy_lol.yy_err_lookup_ptr yy_new_err_lookup_ptr,
		yy_lol.yy_syna_lookup_ptr yy_new_syna_lookup_ptr,
		yy_lol.yy_err_puts_ptr yy_new_err_puts_ptr,
		yy_lol.yy_err_exit_ptr yy_new_err_how_to_exit_ptr,
		yy_lol.yy_err_fatal_error_ptr yy_new_err_how_to_fatal_error_ptr) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(),
		new yy_err_min_fail_dflt_obj(),
		new yy_err_max_errors_dflt_obj(),
		new yy_err_max_warnings_dflt_obj(),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		yy_new_err_lookup_ptr,
		yy_new_syna_lookup_ptr,
		yy_new_err_puts_ptr,
		yy_new_err_how_to_exit_ptr,
		yy_new_err_how_to_fatal_error_ptr)
    { }

    public yy_err_gen_obj(yy_lol.yy_err_lookup_ptr yy_new_err_lookup_ptr,
		yy_lol.yy_syna_lookup_ptr yy_new_syna_lookup_ptr,
		yy_lol.yy_err_puts_ptr yy_new_err_puts_ptr,
		yy_lol.yy_err_exit_ptr yy_new_err_how_to_exit_ptr) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(),
		new yy_err_min_fail_dflt_obj(),
		new yy_err_max_errors_dflt_obj(),
		new yy_err_max_warnings_dflt_obj(),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		yy_new_err_lookup_ptr,
		yy_new_syna_lookup_ptr,
		yy_new_err_puts_ptr,
		yy_new_err_how_to_exit_ptr,
		null)
    { }

    public yy_err_gen_obj(yy_lol.yy_err_lookup_ptr yy_new_err_lookup_ptr,
		yy_lol.yy_syna_lookup_ptr yy_new_syna_lookup_ptr,
		yy_lol.yy_err_puts_ptr yy_new_err_puts_ptr) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(),
		new yy_err_min_fail_dflt_obj(),
		new yy_err_max_errors_dflt_obj(),
		new yy_err_max_warnings_dflt_obj(),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		yy_new_err_lookup_ptr,
		yy_new_syna_lookup_ptr,
		yy_new_err_puts_ptr,
		null,
		null)
    { }

    public yy_err_gen_obj(yy_lol.yy_err_lookup_ptr yy_new_err_lookup_ptr,
		yy_lol.yy_syna_lookup_ptr yy_new_syna_lookup_ptr) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(),
		new yy_err_min_fail_dflt_obj(),
		new yy_err_max_errors_dflt_obj(),
		new yy_err_max_warnings_dflt_obj(),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		yy_new_err_lookup_ptr,
		yy_new_syna_lookup_ptr,
		null,
		null,
		null)
    { }

    public yy_err_gen_obj(yy_lol.yy_err_lookup_ptr yy_new_err_lookup_ptr) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(),
		new yy_err_min_fail_dflt_obj(),
		new yy_err_max_errors_dflt_obj(),
		new yy_err_max_warnings_dflt_obj(),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		yy_new_err_lookup_ptr,
		null,
		null,
		null,
		null)
    { }

    public yy_err_gen_obj() :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(),
		new yy_err_min_fail_dflt_obj(),
		new yy_err_max_errors_dflt_obj(),
		new yy_err_max_warnings_dflt_obj(),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		null,
		null,
		null,
		null,
		null)
    { }

    public yy_err_gen_obj(yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max,
		yy_err_exit_ptr yy_new_err_how_to_exit_ptr,
		yy_err_puts_ptr yy_new_err_puts_ptr) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(1),
		new yy_err_min_fail_dflt_obj(2),
		new yy_err_max_errors_dflt_obj(25),
		new yy_err_max_warnings_dflt_obj(100),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		new yy_err_lookup_tbl_obj(
			yy_new_err_tbl, yy_new_err_tbl_max),
		new yy_syna_lookup_tbl_obj(
			yy_new_syna_tbl, yy_new_syna_tbl_max),
		yy_new_err_puts_ptr,
		yy_new_err_how_to_exit_ptr,
		new yy_err_fatal_error_dflt_obj(null))
    {
      yy_this_err_fatal_error_redir_obj.
		yy_err_how_to_fatal_error_ptr().
			yy_err_fatal_redir_ptr(this);
    }

    public yy_err_gen_obj(yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max,
		yy_err_exit_ptr yy_new_err_how_to_exit_ptr) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(1),
		new yy_err_min_fail_dflt_obj(2),
		new yy_err_max_errors_dflt_obj(25),
		new yy_err_max_warnings_dflt_obj(100),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		new yy_err_lookup_tbl_obj(
			yy_new_err_tbl, yy_new_err_tbl_max),
		new yy_syna_lookup_tbl_obj(
			yy_new_syna_tbl, yy_new_syna_tbl_max),
		null,
		yy_new_err_how_to_exit_ptr,
		new yy_err_fatal_error_dflt_obj(null))
    {
      yy_this_err_fatal_error_redir_obj.
		yy_err_how_to_fatal_error_ptr().
			yy_err_fatal_redir_ptr(this);
    }

    public yy_err_gen_obj(yy_errmsg_dflt_ptr[] yy_new_err_tbl,
		int yy_new_err_tbl_max,
		yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
		int yy_new_syna_tbl_max) :
	base(new yy_syna_display_assists_dflt_obj(),
		new yy_syna_display_prefix_dflt_obj(),
		new yy_err_highest_severity_dflt_obj(),
		new yy_err_min_display_dflt_obj(1),
		new yy_err_min_fail_dflt_obj(2),
		new yy_err_max_errors_dflt_obj(25),
		new yy_err_max_warnings_dflt_obj(100),
		new yy_err_total_errors_dflt_obj(),
		new yy_err_total_warnings_dflt_obj(),
		new yy_err_lookup_tbl_obj(
			yy_new_err_tbl, yy_new_err_tbl_max),
		new yy_syna_lookup_tbl_obj(
			yy_new_syna_tbl, yy_new_syna_tbl_max),
		null,
		null,
		new yy_err_fatal_error_dflt_obj(null))
    {
      yy_this_err_fatal_error_redir_obj.
		yy_err_how_to_fatal_error_ptr().
			yy_err_fatal_redir_ptr(this);
    }

    public yy_err_gen_ptr yy_err_self(yy_err_gen_ptr yy_new)
    {
      if(yy_new != null) {
        return(yy_new);
      } else {
        return(this);
      }
    }
  }
}
