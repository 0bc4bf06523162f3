using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_report_ptr {
bool yy_err_vreport(int yy_err_num, params object [] yy_err_args);
} /* public interface yy_err_report_ptr */


} /* namespace yy_lol */
