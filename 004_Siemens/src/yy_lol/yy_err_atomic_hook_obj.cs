/*
 * A hook holds a stack reference and a link to a previous hook, forming a chain. Start and end
 * notifications run this hook's own step first and then pass on to the previous hook. Subclasses
 * supply behaviour by overriding the two empty step methods.
 */
using System.CodeDom.Compiler;

namespace yy_lol {
public class yy_err_atomic_hook_obj : yy_err_atomic_hook_base_obj, yy_err_atomic_hook_ptr


{
	private yy_err_atomic_ptr yy_stack;
	private yy_err_atomic_hook_ptr yy_prev;

	public yy_err_atomic_hook_obj( yy_err_atomic_ptr yy_new_stack, yy_err_atomic_hook_ptr yy_new_prev )
	
	

	{
		yy_stack = yy_new_stack;
		yy_prev = yy_new_prev;
	}

	public yy_err_atomic_hook_obj( yy_err_atomic_ptr yy_new_stack )
	


	{
		yy_stack = yy_new_stack;
		yy_prev = null;
	}

	public yy_err_atomic_hook_obj()
	


	{
		yy_stack = null;
		yy_prev = null;
	}

	/// <summary>
	/// The local step runs before forwarding, so the newest hook acts first and earlier hooks
	/// follow. The walk stops at the hook whose previous link is null.
	/// </summary>
	public virtual void yy_err_atomic_hook_on_start() {
		yy_err_atomic_hook_on_start_prim();
		if( yy_prev != null ) {
			yy_prev.yy_err_atomic_hook_on_start();
		}
	}

	public virtual void yy_err_atomic_hook_on_end() {
		yy_err_atomic_hook_on_end_prim();
		if( yy_prev != null ) {
			yy_prev.yy_err_atomic_hook_on_end();
		}
	}

	public virtual yy_err_atomic_ptr yy_err_atomic_hook_stack() {
		return yy_stack;
	}
	
	public virtual yy_err_atomic_ptr yy_err_atomic_hook_stack( yy_err_atomic_ptr yy_new_stack )
	

	{
		yy_stack = yy_new_stack;
		return yy_stack;
	}

	public virtual yy_err_atomic_hook_ptr yy_err_atomic_hook_prev()
	


	{
		return yy_prev;
	}

	public virtual yy_err_atomic_hook_ptr yy_err_atomic_hook_prev( yy_err_atomic_hook_ptr yy_new_prev )
	

	{
		yy_prev = yy_new_prev;
		return yy_prev;
	}

	/// <summary>
	/// Empty by default, so a plain hook only forwards notifications along the chain.
	/// </summary>
	public virtual void yy_err_atomic_hook_on_start_prim()
	


	{
		
	}

	public virtual void yy_err_atomic_hook_on_end_prim()
	


	{
		
	}
}}
