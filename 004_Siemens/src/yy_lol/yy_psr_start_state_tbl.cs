namespace yy_lol
{
	/// <summary>
	/// One entry of the parser's start state table: the start symbol of a grammar entry point and
	/// the parser state parsing starts in for it.
	/// </summary>
	[System.CodeDom.Compiler.GeneratedCode("Yacc++", "2.5.18.0")]
	public struct yy_psr_start_state_tbl
	{
		public int yy_psr_sym;
		public int yy_psr_state;

		public yy_psr_start_state_tbl(int yy_new_psr_sym, int yy_new_psr_state)
		{
			yy_psr_sym = yy_new_psr_sym;
			yy_psr_state = yy_new_psr_state;
		}
	}
}
