// Stand-in for the parser generator's output (Yacc++): the token codes and the constructor of the classic STL lexer.
// Its generated tables are not in the tree: the codes it shares with the TIA STL lexer take that lexer's values
// (yy_lex_tiaawl_obj), the identifier is its IDENTIFIER_, and the two codes only this lexer names follow the highest
// code there; the constructor passes empty tables, so the lexer recognizes nothing.
namespace yy_lol
{
	public partial class yy_lex_awl_obj
	{
		public const int YY_IDENT_ = yy_lex_tiaawl_obj.IDENTIFIER_;
		public const int YY_IDENT_TYPED_ = 343;
		public const int MNEMONIC_ = 344;
		public const int GDT_ = yy_lex_tiaawl_obj.GDT_;
		public const int FB_ = yy_lex_tiaawl_obj.FB_;
		public const int DB_ = yy_lex_tiaawl_obj.DB_;
		public const int CALL_ = yy_lex_tiaawl_obj.CALL_;
		public const int L_ = yy_lex_tiaawl_obj.L_;
		public const int T_ = yy_lex_tiaawl_obj.T_;
		public const int PAD_ = yy_lex_tiaawl_obj.PAD_;

		public yy_lex_awl_obj(yy_inp_ptr yy_this_file_obj_ptr, yy_symtab_ptr yy_this_symtab_obj_ptr)
			: base(yy_lex_tiaawl_obj.yy_lmin_, yy_lex_tiaawl_obj.yy_lmax_, new int[0], new yy_lex_small_dt[0],
				yy_this_file_obj_ptr, yy_this_symtab_obj_ptr, new int[0], 1, 0)
		{
		}
	}
}
