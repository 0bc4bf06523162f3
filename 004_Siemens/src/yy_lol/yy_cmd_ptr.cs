using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_cmd_ptr : yy_loc_ptr, yy_loc_print_ptr {
void yy_cmd_line(int yy_new_argc, string[] yy_new_argv);
bool yy_cmd_valid_obj();
} /* public interface yy_cmd_ptr */


} /* namespace yy_lol */
