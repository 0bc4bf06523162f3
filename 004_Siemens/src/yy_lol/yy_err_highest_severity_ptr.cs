using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_highest_severity_ptr {
int yy_err_highest_severity_found();
int yy_err_highest_severity_found(int yy_new_err_highest_severity_found);
int yy_err_highest_severity_found_update
   (int yy_new_err_highest_severity_found);
int yy_err_highest_severity_found_reset();
} /* public interface yy_err_highest_severity_ptr */


} /* namespace yy_lol */
