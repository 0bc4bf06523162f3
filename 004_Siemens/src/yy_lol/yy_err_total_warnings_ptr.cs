using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_total_warnings_ptr {
int yy_err_total_warnings_found();
int yy_err_total_warnings_found(int yy_new_err_total_warnings_found);
} /* public interface yy_err_total_warnings_ptr */


} /* namespace yy_lol */
