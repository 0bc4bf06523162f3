using System.CodeDom.Compiler;
namespace yy_lol {
/// <summary>
/// Adds dumping to an error object and a validity check to the no-dump node interface.
/// </summary>
public interface yy_ast_dump_ptr : yy_ast_nodump_ptr {
void yy_dump(yy_err_ptr yy_this_err_obj, string yy_dump_title);
bool yy_valid_obj();
} /* public interface yy_ast_dump_ptr */


} /* namespace yy_lol */
