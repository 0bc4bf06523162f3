// Stand-in for the parser generator's output (Yacc++): the constructors of the STL grammar parser. The generated STL
// grammar tables are not in the tree, so the constructors pass empty tables to the base and the engine
// (yy_psr_obj_small.Engine.cs) throws NotSupportedException.
namespace yy_lol
{
	public partial class yy_psr_tiaawl_obj
	{
		// Guess: the generator's line marker, as in yy_psr_awl_obj and yy_lex_tiaawl_obj.
		public const int SS_ = 169;

		public yy_psr_tiaawl_obj(yy_lex_ptr yy_this_lex_obj_ptr, int yy_psr_new_class, int yy_psr_new_start,
			int yy_psr_new_left_max, int yy_psr_new_rt_max, int yy_psr_new_rdc_max)
			: base(false, false, 0, 0, 0, yy_this_lex_obj_ptr, 0, new int[0], new int[0], new string[0],
				new yy_psr_start_state_tbl[0], new int[0], null, 0, yy_psr_new_left_max, yy_psr_new_rt_max,
				yy_psr_new_rdc_max, yy_psr_bktrk_max_, yy_psr_bktrk_stack_max_)
		{
		}

		public yy_psr_tiaawl_obj(yy_lex_ptr yy_this_lex_obj_ptr, int yy_psr_new_class, int yy_psr_new_start)
			: this(yy_this_lex_obj_ptr, yy_psr_new_class, yy_psr_new_start, yy_psr_left_max_, yy_psr_rt_max_, yy_psr_rdc_max_)
		{
		}
	}
}
