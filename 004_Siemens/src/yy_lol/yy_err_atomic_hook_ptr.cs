using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_atomic_hook_ptr : yy_err_atomic_hook_base_ptr {
void yy_err_atomic_hook_on_start();
void yy_err_atomic_hook_on_end();
yy_err_atomic_ptr yy_err_atomic_hook_stack();
yy_err_atomic_ptr yy_err_atomic_hook_stack(yy_err_atomic_ptr yy_new_stack);
yy_err_atomic_hook_ptr yy_err_atomic_hook_prev();
yy_err_atomic_hook_ptr yy_err_atomic_hook_prev(yy_err_atomic_hook_ptr yy_new_prev);
} /* public interface yy_err_atomic_hook_ptr */


} /* namespace yy_lol */
