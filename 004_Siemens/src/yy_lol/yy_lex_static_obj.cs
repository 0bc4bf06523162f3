using System.CodeDom.Compiler;

namespace yy_lol
{
	/// <summary>
	/// Top-level class. Holds the global parameters of the lexer object
	/// similar to the way yy_static_obj holds the parser's global parameters
	/// </summary>
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_lex_static_obj : yy_const
	{
		public virtual yy_lex_ptr yy_lex_cur_obj()
		{
			return yy_lex_cur_obj_ptr;
		}
		
		public virtual yy_lex_ptr yy_lex_cur_obj(yy_lex_ptr yy_new_lex_cur_obj)
		{
			return yy_lex_cur_obj_ptr = yy_new_lex_cur_obj;
		}
		
		public yy_psr_ptr yy_lex_cur_psr()
		{
			return yy_this_psr_obj;
		}
		
		/// <summary>
		/// pointer to associated yy_parser object
		/// </summary>
		public yy_psr_ptr yy_lex_cur_psr(yy_psr_ptr yy_new_lex_cur_psr)
		{
			return yy_this_psr_obj = yy_new_lex_cur_psr;
		}
		
		public int yy_lex_min_type()
		{
			return yy_this_lex_min_type;
		}
		
		public int yy_lex_max_type()
		{
			return yy_this_lex_max_type;
		}
		
		public int yy_lex_max_class()
		{
			return yy_this_lex_max_class;
		}
		
		public int[] yy_lex_cmd()
		{
			return yy_this_lex_cmd;
		}
		
		public int[] yy_lex_start_state()
		{
			return yy_this_lex_start_state;
		}
		
		public string[] yy_lex_opc_tbl()
		{
			return yy_this_lex_opc_tbl;
		}
		
		public yy_lex_static_obj(yy_psr_ptr yy_new_psr_obj, int yy_new_lex_min_type, int yy_new_lex_max_type, int yy_new_lex_max_class, int[] yy_new_lex_cmd, int[] yy_new_lex_start_state)
		{
			yy_this_psr_obj = yy_new_psr_obj;
			yy_this_lex_min_type = yy_new_lex_min_type;
			yy_this_lex_max_type = yy_new_lex_max_type;
			yy_this_lex_max_class = yy_new_lex_max_class;
			yy_this_lex_cmd = yy_new_lex_cmd;
			yy_this_lex_start_state = yy_new_lex_start_state;
		}
		
		/// <summary>pointer to current lexer object</summary>
		protected static yy_lex_ptr yy_lex_cur_obj_ptr = null;
		/// <summary>pointer to associated yy_parser object</summary>
		protected yy_psr_ptr yy_this_psr_obj;

		/// <summary>lowest type value in lexer type table for lexer object</summary>
		protected int yy_this_lex_min_type;
		/// <summary>highest type value in lexer type table for lexer object</summary>
		protected int yy_this_lex_max_type;
		/// <summary>count of action lists in lexer action table for lexer object</summary>
		protected int yy_this_lex_max_class;
		/// <summary>lexer state action table for lexer object</summary>
		protected int[] yy_this_lex_cmd;
		/// <summary>list of start states indexed by parser lexing state.  One entry per parser lexing state.</summary>
		protected int[] yy_this_lex_start_state;
		
		protected static string[] yy_this_lex_opc_tbl = new string[]{
			" 0 is not used ",
			"yy_lex_chg_",
			"yy_lex_chg_nx_",
			"yy_lex_epops_",
			"yy_lex_epops_nx_",
			"yy_lex_err_",
			"yy_lex_err_nx_",
			"yy_lex_push_",
			"yy_lex_push_nx_",
			"yy_lex_ract_",
			"yy_lex_ract_nx_",
			"yy_lex_rdc_",
			"yy_lex_rdc_nx_",
			"yy_lex_rdc_nterm_",
			"yy_lex_rdc_nterm_nx_",
			"yy_lex_sact_",
			"yy_lex_sact_nx_",
			"yy_lex_shf_",
			"yy_lex_shf_nx_",
			"yy_lex_shf_nterm_",
			"yy_lex_shf_nterm_nx_",
			"yy_lex_type_",
			"yy_lex_type_nx_",
			"yy_lex_push_shf_rdc_nterm_",
			"yy_lex_rdc_chg_",
			"yy_lex_shf_chg_",
			"yy_lex_shf_nterm_chg_",
			"yy_lex_shf_ract_rdc_",
			"yy_lex_shf_rdc_",
			"yy_lex_shf_nterm_rdc_",
			"yy_lex_shf_rdc_nterm_",
			"yy_lex_shf_rdc_chg_",
			"yy_lex_shf_sact_",
			"yy_lex_shf_sact_chg_",
			"yy_lex_shf_sact_rdc_",
			"yy_lex_type_ract_rdc_"
		};

	}; /* end class yy_lex_static_obj */
} /* end namespace yy_lol */
