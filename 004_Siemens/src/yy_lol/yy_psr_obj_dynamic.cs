using System.CodeDom.Compiler;

namespace yy_lol
{
	/// <summary>
	/// Holds the state of a parser object that changes while it parses: its class, start symbol
	/// and states, the command it executes, the backtracking mode, the error value and whether it
	/// is done.
	/// </summary>
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_psr_obj_dynamic : yy_const
	{
		protected bool yy_this_psr_aborts_on_error;
		protected bool yy_this_psr_dl_ign;
		protected int yy_this_psr_bktrk_mode;
		protected int yy_this_psr_class;
		protected int yy_this_psr_cur_start_state;
		protected int yy_this_psr_state;
		protected int yy_this_psr_start_sym;
		protected int yy_this_psr_this_cmd;
		protected int yy_this_psr_error;
		protected bool yy_this_psr_is_done;

		public yy_psr_obj_dynamic(bool yy_new_psr_abort_on_error, bool yy_new_psr_dl_ign)
		{
			yy_this_psr_aborts_on_error = yy_new_psr_abort_on_error;
			yy_this_psr_dl_ign = yy_new_psr_dl_ign;
			yy_this_psr_bktrk_mode = yy_psr_no_bktrk_;
			yy_this_psr_class = yy_psr_dflt_class_;
			yy_this_psr_cur_start_state = 0;
			yy_this_psr_state = 0;
			yy_this_psr_start_sym = yy_psr_dflt_start_;
			yy_this_psr_this_cmd = 0;
			yy_this_psr_error = 0;
			yy_this_psr_is_done = false;
		}

		public bool PsrAbortsOnError
		{
			get { return yy_this_psr_aborts_on_error; }
			set { yy_this_psr_aborts_on_error = value; }
		}

		public bool yy_psr_aborts_on_error()
		{
			return yy_this_psr_aborts_on_error;
		}

		public bool yy_psr_dl_ign()
		{
			return yy_this_psr_dl_ign;
		}

		public bool yy_psr_dl_ign(bool yy_new_psr_stack_dl_ign)
		{
			return yy_this_psr_dl_ign = yy_new_psr_stack_dl_ign;
		}

		public int yy_psr_bktrk_mode()
		{
			return yy_this_psr_bktrk_mode;
		}

		public int yy_psr_bktrk_mode(int yy_new_psr_bktrk_mode)
		{
			return yy_this_psr_bktrk_mode = yy_new_psr_bktrk_mode;
		}

		public int yy_psr_class()
		{
			return yy_this_psr_class;
		}

		public int yy_psr_class(int yy_new_psr_class)
		{
			return yy_this_psr_class = yy_new_psr_class;
		}

		public int yy_psr_cur_start_state()
		{
			return yy_this_psr_cur_start_state;
		}

		public int yy_psr_cur_start_state(int yy_new_psr_cur_start_state)
		{
			return yy_this_psr_cur_start_state = yy_new_psr_cur_start_state;
		}

		public int yy_psr_state()
		{
			return yy_this_psr_state;
		}

		public int yy_psr_state(int yy_new_psr_state)
		{
			return yy_this_psr_state = yy_new_psr_state;
		}

		public int yy_psr_start_sym()
		{
			return yy_this_psr_start_sym;
		}

		public int yy_psr_start_sym(int yy_new_psr_start_sym)
		{
			return yy_this_psr_start_sym = yy_new_psr_start_sym;
		}

		public int yy_psr_this_cmd()
		{
			return yy_this_psr_this_cmd;
		}

		public int yy_psr_this_cmd(int yy_new_psr_this_cmd)
		{
			return yy_this_psr_this_cmd = yy_new_psr_this_cmd;
		}

		public int yy_psr_error()
		{
			return yy_this_psr_error;
		}

		public int yy_psr_error(int yy_new_psr_err_value)
		{
			return yy_this_psr_error = yy_new_psr_err_value;
		}

		public bool yy_psr_is_done()
		{
			return yy_this_psr_is_done;
		}

		public bool yy_psr_is_done(bool yy_new_psr_is_done)
		{
			return yy_this_psr_is_done = yy_new_psr_is_done;
		}

		/// <summary>
		/// No extra data is kept, so the pointer passes through unchanged.
		/// </summary>
		public object yy_restore_data(object yy_data_ptr)
		{
			return yy_data_ptr;
		}

		public object yy_save_data(object yy_data_ptr)
		{
			return yy_data_ptr;
		}

		public int yy_sizeof_data()
		{
			return 0;
		}
	}
}
