/*
 * Provides the yy_lex_dflt_ptr type by reusing yy_lex_tiaawl_obj, adding nothing beyond a
 * forwarding constructor.
 */
using Siemens.Automation.Utilities;
namespace yy_lol {
	public class yy_lex_dflt_obj : yy_lex_tiaawl_obj, yy_lex_dflt_ptr {
		
		
		/// <summary>
		/// All three arguments reach the base constructor unchanged and in the same order.
		/// </summary>
		public yy_lex_dflt_obj(yy_inp_ptr yy_this_file_obj_ptr, yy_symtab_ptr yy_this_symtab_obj_ptr, int yy_lex_new_class)
			:base(
			yy_this_file_obj_ptr, yy_this_symtab_obj_ptr, yy_lex_new_class)	{
		}
	}
}
