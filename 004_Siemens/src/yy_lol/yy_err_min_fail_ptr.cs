using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_min_fail_ptr {
int yy_err_min_severity_to_fail();
int yy_err_min_severity_to_fail(int yy_new_err_min_severity_to_fail);
bool yy_err_severity_too_low_to_fail(int yy_err_severity);
} /* public interface yy_err_min_fail_ptr */


} /* namespace yy_lol */
