using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_exit_ptr {
void yy_err_exit();
yy_err_redir_ptr yy_err_exit_redir_ptr();
yy_err_redir_ptr yy_err_exit_redir_ptr(yy_err_redir_ptr yy_new_this_err_ptr);
} /* public interface yy_err_exit_ptr */


} /* namespace yy_lol */
