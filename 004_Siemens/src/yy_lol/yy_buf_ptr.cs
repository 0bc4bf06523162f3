using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_buf_ptr : yy_buf_loc_ptr, yy_loc_ptr, yy_loc_print_ptr {
void yy_buf_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title);
int yy_buf_end();
int yy_buf_end(int yy_new_end);
bool yy_buf_eof_read();
bool yy_buf_eof_read(bool yy_new_eof_read);
void yy_buf_extend();
void yy_buf_extend(int yy_extend_buf_by);
void yy_buf_ins(string yy_new_array_to_insert, int yy_new_array_length);
void yy_buf_init();
int yy_buf_lhead_char();
int yy_buf_lhead_char(int yy_new_buf_lhead_char);
bool yy_buf_lhead_to_read();
bool yy_buf_lhead_unread();
void yy_buf_mark_lhead_read();
void yy_buf_mark_nterm_lhead();
void yy_buf_mark_nterm_read();
int yy_buf_offset(int yy_buf_char, bool adjust_for_newlines);
int yy_buf_offset(int yy_buf_char);
int yy_buf_offset();
int yy_buf_read();
int yy_buf_read(int yy_new_read);
void yy_buf_read_eof_lhead();
void yy_buf_read_lhead();
void yy_buf_reset();
void yy_buf_set_eof();
int yy_buf_size();
int yy_buf_size(int yy_new_size);
char[] yy_buf_start();
char[] yy_buf_start(char[] yy_new_start);
void yy_buf_start_tkn();
int yy_buf_tkn_end();
int yy_buf_tkn_end(int yy_new_tkn_end);
int yy_buf_tkn_start();
int yy_buf_tkn_start(int yy_new_tkn_start);
int yy_buf_unread_len();
void yy_buf_wrap();
char yy_lex_char(int i);
int yy_lex_len();
string yy_lex_token();
} /* public interface yy_buf_ptr */


} /* namespace yy_lol */
