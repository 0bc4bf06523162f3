using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_ast_nodump_ptr {
int yy_type
();
} /* public interface yy_ast_nodump_ptr */


} /* namespace yy_lol */
