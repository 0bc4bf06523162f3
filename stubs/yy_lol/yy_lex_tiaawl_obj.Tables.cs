// Stand-in for the parser generator's output (Yacc++): the tables of the TIA STL lexer. The generated tables are not
// in the tree: the command, state and start-state tables are empty, and the keyword table the constructors install
// throws NotSupportedException, so no TIA STL lexer can be made (as no parser engine runs, yy_psr_obj_small.Engine.cs).
using System;

namespace yy_lol
{
	public partial class yy_lex_tiaawl_obj
	{
		private static readonly int[] yy_lex_tiaawl_cmd = new int[0];

		private static readonly yy_lex_small_dt[] yy_lex_tiaawl_state = new yy_lex_small_dt[0];

		private static readonly int[] yy_lex_tiaawl_start_state = new int[0];

		private static yy_lex_kw_obj[] yy_lex_tiaawl_kw_tbl
		{
			get { throw new NotSupportedException("The STL keyword table of the parser generator is not available."); }
		}
	}
}
