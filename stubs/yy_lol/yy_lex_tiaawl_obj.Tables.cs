// Stand-in for the parser generator's output (Yacc++): the tables of the TIA STL lexer. The generated tables are not
// in the tree: the command, state and start-state tables are empty, and so is the generated (German mnemonic) keyword
// table; the parser (Parser) puts its own international keyword table in its place before it makes a lexer.
namespace yy_lol
{
	public partial class yy_lex_tiaawl_obj
	{
		private static readonly int[] yy_lex_tiaawl_cmd = new int[0];

		private static readonly yy_lex_small_dt[] yy_lex_tiaawl_state = new yy_lex_small_dt[0];

		private static readonly int[] yy_lex_tiaawl_start_state = new int[0];

		public static yy_lex_kw_obj[] yy_lex_tiaawl_kw_tbl = new yy_lex_kw_obj[0];
	}
}
