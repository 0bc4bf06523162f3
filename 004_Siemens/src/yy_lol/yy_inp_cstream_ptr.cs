using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_inp_cstream_ptr : yy_inp_ptr, yy_loc_ptr, yy_loc_print_ptr {

bool yy_inp_is_file(string yy_new_filename);
bool yy_inp_is_file(string yy_new_filename,
   System.IO.FileAccess yy_open_mode);
bool yy_inp_is_file(string yy_new_filename, string [] yy_new_suffixes);
bool yy_inp_is_file(string yy_new_filename, string [] yy_new_suffixes,
   System.IO.FileAccess yy_open_mode);
bool yy_inp_is_file(string yy_new_filename, string [] yy_new_suffixes,
   string [] yy_new_paths);
bool yy_inp_is_file(string yy_new_filename, string [] yy_new_suffixes,
   string [] yy_new_paths, System.IO.FileAccess yy_open_mode);
bool yy_inp_is_stdin();
} /* public interface yy_inp_cstream_ptr */


} /* namespace yy_lol */
