using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_printf_ptr {
bool yy_err_vprintf(string yy_err_fmt, params object [] yy_err_args);
} /* public interface yy_err_printf_ptr */


} /* namespace yy_lol */
