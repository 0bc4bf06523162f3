// Stand-in for the parser generator's output (Yacc++): the constructors of the classic STL grammar parser. As for the
// TIA STL parser (yy_psr_tiaawl_obj.Tables.cs), the generated tables are not in the tree, so the constructors pass empty
// tables to the base and the engine (yy_psr_obj_small.Engine.cs) throws NotSupportedException.
namespace yy_lol
{
	public partial class yy_psr_awl_obj
	{
		public yy_psr_awl_obj(yy_lex_ptr yy_this_lex_obj_ptr, int yy_psr_new_class, int yy_psr_new_start)
			: base(false, false, 0, 0, 0, yy_this_lex_obj_ptr, 0, new int[0], new int[0], new string[0],
				new yy_psr_start_state_tbl[0], new int[0], null, 0, yy_psr_left_max_, yy_psr_rt_max_,
				yy_psr_rdc_max_, yy_psr_bktrk_max_, yy_psr_bktrk_stack_max_)
		{
		}
	}
}
