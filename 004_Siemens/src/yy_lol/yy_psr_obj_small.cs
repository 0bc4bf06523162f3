using System.CodeDom.Compiler;

namespace yy_lol
{
	///<summary>Variation on the Yacc++ parser object, as the generated grammar parsers derive from it</summary>
	[GeneratedCode("Yacc++", "2.5.18.0")]
	public abstract partial class yy_psr_obj_small : yy_psr_obj, yy_psr_ptr_small
	{
		protected yy_psr_obj_small(bool yy_new_psr_abort_on_error,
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
			: base(yy_new_psr_abort_on_error, yy_new_psr_dl_ign, yy_new_psr_min_type, yy_new_psr_max_type,
				yy_new_psr_tkn_max_type, yy_new_lex_obj, yy_new_psr_num_states, yy_new_psr_cmd, yy_new_syna,
				yy_new_spelling_tbl, yy_new_psr_start_state, yy_new_psr_last_start, yy_new_ref_factory,
				yy_new_psr_max_class, yy_new_psr_left_max, yy_new_psr_rt_max, yy_new_psr_rdc_max,
				yy_new_psr_bktrk_max, yy_new_psr_bktrk_stack_max)
		{
		}
	}
}
