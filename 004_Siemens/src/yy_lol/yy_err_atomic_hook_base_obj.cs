/*
 * Base hook type whose hook query returns null unless a subclass overrides it.
 */
using System.CodeDom.Compiler;

namespace yy_lol {
public class yy_err_atomic_hook_base_obj : yy_err_atomic_obj, yy_err_atomic_hook_base_ptr



{

	public virtual yy_err_atomic_hook_ptr yy_err_is_atomic_hook_obj() {
		return null;
	}
}}
