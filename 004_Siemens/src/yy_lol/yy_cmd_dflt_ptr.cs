using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_cmd_dflt_ptr : yy_cmd_ptr, yy_loc_ptr, yy_loc_print_ptr {
string yy_cmd_filename();
string yy_cmd_filename(string yy_new_filename);
string[] yy_cmd_paths();
string[] yy_cmd_paths(string[] yy_new_paths);
string[] yy_cmd_paths_extend(string yy_new_path);
} /* public interface yy_cmd_dflt_ptr */


} /* namespace yy_lol */
