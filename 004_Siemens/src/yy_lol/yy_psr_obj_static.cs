using System.CodeDom.Compiler;

namespace yy_lol
{
	/// <summary>
	/// Holds the global parameters of the parser object (its lexer, type ranges and tables),
	/// similar to the way yy_lex_static_obj holds the lexer's global parameters.
	/// </summary>
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public class yy_psr_obj_static : yy_const
	{
		public yy_psr_obj_static(yy_lex_ptr yy_new_lex_obj, int yy_new_psr_min_type, int yy_new_psr_max_type, int yy_new_psr_tkn_max_type, int yy_new_psr_num_states, int yy_new_psr_max_class, int[] yy_new_psr_cmd, int[] yy_new_syna, int[] yy_new_psr_last_start, yy_psr_start_state_tbl[] yy_new_psr_start_state, string[] yy_new_spelling_tbl)
		{
			yy_this_lex_obj = yy_new_lex_obj;
			yy_this_psr_min_type = yy_new_psr_min_type;
			yy_this_psr_max_type = yy_new_psr_max_type;
			yy_this_psr_tkn_max_type = yy_new_psr_tkn_max_type;
			yy_this_psr_num_states = yy_new_psr_num_states;
			yy_this_psr_max_class = yy_new_psr_max_class;
			yy_this_psr_cmd = yy_new_psr_cmd;
			yy_this_psr_syna = yy_new_syna;
			yy_this_psr_last_start = yy_new_psr_last_start;
			yy_this_psr_start_state = yy_new_psr_start_state;
			yy_this_psr_spelling_tbl = yy_new_spelling_tbl;
		}

		public yy_lex_ptr yy_psr_cur_lex()
		{
			return yy_this_lex_obj;
		}

		public int yy_psr_min_type()
		{
			return yy_this_psr_min_type;
		}

		public int yy_psr_max_type()
		{
			return yy_this_psr_max_type;
		}

		public int yy_psr_tkn_max_type()
		{
			return yy_this_psr_tkn_max_type;
		}

		public int yy_psr_num_states()
		{
			return yy_this_psr_num_states;
		}

		public int yy_psr_max_class()
		{
			return yy_this_psr_max_class;
		}

		public int[] yy_psr_cmd()
		{
			return yy_this_psr_cmd;
		}

		public int[] yy_psr_syna()
		{
			return yy_this_psr_syna;
		}

		public int[] yy_psr_last_start()
		{
			return yy_this_psr_last_start;
		}

		public yy_psr_start_state_tbl[] yy_psr_start_state()
		{
			return yy_this_psr_start_state;
		}

		public string[] yy_psr_spelling_tbl()
		{
			return yy_this_psr_spelling_tbl;
		}

		public string[] yy_psr_opc_tbl()
		{
			return yy_this_psr_opc_tbl;
		}

		/// <summary>pointer to the lexer the parser reads its tokens from</summary>
		protected yy_lex_ptr yy_this_lex_obj;
		/// <summary>lowest type value in the parser's type table</summary>
		protected int yy_this_psr_min_type;
		/// <summary>highest type value in the parser's type table</summary>
		protected int yy_this_psr_max_type;
		/// <summary>highest token type value</summary>
		protected int yy_this_psr_tkn_max_type;
		/// <summary>number of parser states</summary>
		protected int yy_this_psr_num_states;
		/// <summary>highest parser class</summary>
		protected int yy_this_psr_max_class;
		/// <summary>parser command table</summary>
		protected int[] yy_this_psr_cmd;
		/// <summary>syntax assist table</summary>
		protected int[] yy_this_psr_syna;
		/// <summary>last start state index of each parser class</summary>
		protected int[] yy_this_psr_last_start;
		/// <summary>start states of the grammar entry points</summary>
		protected yy_psr_start_state_tbl[] yy_this_psr_start_state;
		/// <summary>spellings of the token types</summary>
		protected string[] yy_this_psr_spelling_tbl;
		/// <summary>names of the parser commands, indexed by command number</summary>
		protected static string[] yy_this_psr_opc_tbl = new string[]{
			" 0 is not used ",
			"yy_psr_acpt_",
			"yy_psr_acpt_nx_",
			"yy_psr_chg_",
			"yy_psr_chg_nx_",
			"yy_psr_epops_",
			"yy_psr_epops_nx_",
			"yy_psr_err_",
			"yy_psr_err_nx_",
			"yy_psr_ign_",
			"yy_psr_ign_nx_",
			"yy_psr_push_",
			"yy_psr_push_nx_",
			"yy_psr_ract_",
			"yy_psr_ract_nx_",
			"yy_psr_rdc_",
			"yy_psr_rdc_nx_",
			"yy_psr_sact_",
			"yy_psr_sact_nx_",
			"yy_psr_shf_",
			"yy_psr_shf_nx_",
			"yy_psr_ign_chg_",
			"yy_psr_push_chg_",
			"yy_psr_push_shf_chg_",
			"yy_psr_push_shf_ract_rdc_",
			"yy_psr_push_shf_rdc_",
			"yy_psr_push_shf_sact_chg_",
			"yy_psr_push_shf_sact_rdc_",
			"yy_psr_ract_rdc_",
			"yy_psr_sact_rdc_",
			"yy_psr_shf_acpt_",
			"yy_psr_shf_chg_",
			"yy_psr_shf_ract_rdc_",
			"yy_psr_shf_rdc_",
			"yy_psr_shf_sact_chg_",
			"yy_psr_shf_sact_rdc_",
			"yy_psr_bktrk_push_",
			"yy_psr_bktrk_push_nx_",
			"yy_psr_bktrk_pop_",
			"yy_psr_bktrk_pop_nx_",
			"yy_psr_bktrk_redo_",
			"yy_psr_bktrk_redo_nx_"
		};
	}
}
