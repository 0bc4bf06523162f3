using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_atomic_hook_base_ptr {
yy_err_atomic_hook_ptr yy_err_is_atomic_hook_obj();
} /* public interface yy_err_atomic_hook_base_ptr */


} /* namespace yy_lol */
