using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_errmsg_ptr {
string yy_errmsg_format();
int yy_errmsg_severity();
bool yy_errmsg_valid_obj();
} /* public interface yy_errmsg_ptr */


} /* namespace yy_lol */
