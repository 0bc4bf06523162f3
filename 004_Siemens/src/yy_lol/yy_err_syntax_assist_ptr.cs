using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_syntax_assist_ptr {
int yy_err_syntax_assist(int yy_err_num);
} /* public interface yy_err_syntax_assist_ptr */


} /* namespace yy_lol */
