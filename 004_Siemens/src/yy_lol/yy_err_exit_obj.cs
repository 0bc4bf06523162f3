/*
 * Default exit handler: exiting does nothing. Both redirect accessors return null, and the setter
 * ignores its argument.
 */
using System.CodeDom.Compiler;

namespace yy_lol {
public class yy_err_exit_obj : yy_const, yy_err_exit_ptr
{
	public virtual void yy_err_exit() {
		
	}
	
	public virtual yy_err_redir_ptr yy_err_exit_redir_ptr()
	


	{
		return null;
	}

	public virtual yy_err_redir_ptr yy_err_exit_redir_ptr( yy_err_redir_ptr yy_new_this_err_ptr )
	
	

	{
		return null;
	}
}}
