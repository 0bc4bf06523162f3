/*
 * Default assist-display setting that reports false, and whose setter ignores its argument and
 * returns false.
 */
using System.CodeDom.Compiler;

namespace yy_lol {
public class yy_syna_display_assists_obj : yy_syna_display_assists_ptr
{
	public virtual bool yy_syna_display_assists() {
		return false;
	}
	
	public virtual bool yy_syna_display_assists( bool yy_new_syna_display_assists )
	
	

	{
		return false;
	}
}}
