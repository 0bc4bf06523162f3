using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_lookup_ptr {
yy_errmsg_ptr yy_err_lookup_msg(int yy_err_num);
void yy_err_lookup_msg_done(yy_errmsg_ptr yy_err_msg);
} /* public interface yy_err_lookup_ptr */


} /* namespace yy_lol */
