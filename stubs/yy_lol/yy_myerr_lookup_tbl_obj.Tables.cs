// Stand-in for the parser generator's output (Yacc++): the STL grammar's table of error messages, which the parser
// (Parser) hands to its error object and the block utilities look messages up in by number. As for the parsers'
// tables (yy_psr_awl_obj.Tables.cs), the generated table is not in the tree, so it is empty: no grammar error has a
// message here.
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal static class yy_myerr_lookup_tbl_obj
	{
		public static readonly yy_lol.yy_errmsg_dflt_obj[] yy_myerr_tbl = new yy_lol.yy_errmsg_dflt_obj[0];

		public const int yy_err_tbl_max_ = 0;
	}
}
