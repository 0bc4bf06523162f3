using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_max_errors_ptr {
int yy_err_max_errors_allowed();
int yy_err_max_errors_allowed(int yy_new_err_max_errors_allowed);
bool yy_err_max_errors_allowed_check
   (int yy_new_err_total_errors_found);
} /* public interface yy_err_max_errors_ptr */


} /* namespace yy_lol */
