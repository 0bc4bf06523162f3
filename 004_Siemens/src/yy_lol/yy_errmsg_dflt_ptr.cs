using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_errmsg_dflt_ptr : yy_errmsg_ptr {
int yy_errmsg_number();
} /* public interface yy_errmsg_dflt_ptr */


} /* namespace yy_lol */
