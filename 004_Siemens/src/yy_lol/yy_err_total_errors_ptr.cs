using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_total_errors_ptr {
int yy_err_total_errors_found();
int yy_err_total_errors_found(int yy_new_err_total_errors_found);
} /* public interface yy_err_total_errors_ptr */


} /* namespace yy_lol */
