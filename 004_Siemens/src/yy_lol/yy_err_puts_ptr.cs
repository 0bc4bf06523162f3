using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_puts_ptr : yy_err_atomic_hook_base_ptr {
int yy_err_puts(string yy_text);
} /* public interface yy_err_puts_ptr */


} /* namespace yy_lol */
