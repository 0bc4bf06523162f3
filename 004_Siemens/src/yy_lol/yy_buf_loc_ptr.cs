using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_buf_loc_ptr : yy_loc_ptr, yy_loc_print_ptr {
int yy_buf_colno();
int yy_buf_colno(int yy_new_colno);
string yy_buf_filename();
string yy_buf_filename(string yy_new_filename);
int yy_buf_lineno();
int yy_buf_lineno(int yy_new_lineno);
void yy_buf_newline(int yy_lineno_delta, int yy_start_colno);
void yy_buf_newline(int yy_lineno_delta);
void yy_buf_newline();
void yy_buf_loc_init();
} /* public interface yy_buf_loc_ptr */


} /* namespace yy_lol */
