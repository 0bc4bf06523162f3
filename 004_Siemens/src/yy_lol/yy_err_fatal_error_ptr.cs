using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_fatal_error_ptr {
void yy_err_fatal_error(int yy_err_num, int yy_err_aux_num);
void yy_err_fatal_error(int yy_err_num);
void yy_err_fatal_error();
yy_err_redir_ptr yy_err_fatal_redir_ptr();
yy_err_redir_ptr yy_err_fatal_redir_ptr(yy_err_redir_ptr yy_new_this_err_ptr);
} /* public interface yy_err_fatal_error_ptr */


} /* namespace yy_lol */
