/*
 * Default atomic-section object where start, end, push, pop and remove all do nothing. The
 * top-hook query returns null because no hooks are kept.
 */
using System.CodeDom.Compiler;

namespace yy_lol {
public class yy_err_atomic_obj : yy_const, yy_err_atomic_ptr
{
	public virtual void yy_err_atomic_start() {
		
	}
	
	public virtual void yy_err_atomic_end() {
		
	}
	
	public virtual void yy_err_atomic_pop_hook() {
		
	}
	
	public virtual void yy_err_atomic_push_hook( yy_err_atomic_hook_ptr yy_err_atomic_hook )
	
	
	{
		
	}

	public virtual yy_err_atomic_hook_ptr yy_err_atomic_top_hook()
	


	{
		return null;
	}

	public virtual void yy_err_atomic_remove_hook( yy_err_atomic_hook_ptr yy_err_atomic_hook )
	
	
	{
		
	}
}}
