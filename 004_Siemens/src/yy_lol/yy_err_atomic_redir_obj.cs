using System.CodeDom.Compiler;

namespace yy_lol {
[GeneratedCode("Yacc++", "2.5.18.0")]
public class yy_err_atomic_redir_obj : yy_err_atomic_obj, yy_err_atomic_redir_ptr
{
	protected yy_err_atomic_ptr yy_this_err_atomic_hook_stack_ptr;

	public yy_err_atomic_redir_obj( yy_err_atomic_ptr yy_new_err_atomic_hook_stack_ptr )
	


	{
		yy_this_err_atomic_hook_stack_ptr = yy_new_err_atomic_hook_stack_ptr;
	}

	public yy_err_atomic_redir_obj()
	


	{
		yy_this_err_atomic_hook_stack_ptr = null;
	}

	public virtual yy_err_atomic_ptr yy_err_atomic_hook_stack_ptr()
	


	{
		return yy_this_err_atomic_hook_stack_ptr;
	}

	public virtual yy_err_atomic_ptr yy_err_atomic_hook_stack_ptr( yy_err_atomic_ptr yy_new_err_atomic_hook_stack_ptr )
	

	{
		yy_this_err_atomic_hook_stack_ptr = yy_new_err_atomic_hook_stack_ptr;
		return yy_this_err_atomic_hook_stack_ptr;
	}

	public override void yy_err_atomic_start() {
		if( yy_this_err_atomic_hook_stack_ptr != null && yy_this_err_atomic_hook_stack_ptr != this ) {
			yy_this_err_atomic_hook_stack_ptr.yy_err_atomic_start();
		}
	}

	public override void yy_err_atomic_end() {
		if( yy_this_err_atomic_hook_stack_ptr != null ) {
			yy_this_err_atomic_hook_stack_ptr.yy_err_atomic_end();
		}
	}

	public override void yy_err_atomic_pop_hook() {
		if( yy_this_err_atomic_hook_stack_ptr != null ) {
			yy_this_err_atomic_hook_stack_ptr.yy_err_atomic_pop_hook();
		}
	}

	public override void yy_err_atomic_push_hook( yy_err_atomic_hook_ptr yy_err_atomic_hook )
	
	

	{
		if( yy_this_err_atomic_hook_stack_ptr != null ) {
			yy_this_err_atomic_hook_stack_ptr.yy_err_atomic_push_hook( yy_err_atomic_hook );
		}
	}

	public override yy_err_atomic_hook_ptr yy_err_atomic_top_hook()
	


	{
		if( yy_this_err_atomic_hook_stack_ptr != null ) {
			return yy_this_err_atomic_hook_stack_ptr.yy_err_atomic_top_hook();
		}
		return null;
	}

	public override void yy_err_atomic_remove_hook( yy_err_atomic_hook_ptr yy_err_atomic_hook )
	
	

	{
		if( yy_this_err_atomic_hook_stack_ptr != null ) {
			yy_this_err_atomic_hook_stack_ptr.yy_err_atomic_remove_hook( yy_err_atomic_hook );
		}
	}

	public virtual yy_err_atomic_hook_ptr yy_err_is_atomic_hook_obj() {
		return (yy_err_atomic_hook_ptr)this;
	}
}}
