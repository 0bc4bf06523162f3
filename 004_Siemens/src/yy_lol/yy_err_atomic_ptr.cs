using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_atomic_ptr {
void yy_err_atomic_start();
void yy_err_atomic_end();
void yy_err_atomic_pop_hook();
void yy_err_atomic_push_hook(yy_err_atomic_hook_ptr yy_new_err_atomic_hook_ptr);
yy_err_atomic_hook_ptr yy_err_atomic_top_hook();
void yy_err_atomic_remove_hook(yy_err_atomic_hook_ptr yy_old_err_atomic_hook_ptr);
} /* public interface yy_err_atomic_ptr */


} /* namespace yy_lol */
