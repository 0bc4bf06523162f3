using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_ptr : yy_err_atomic_ptr, yy_err_exit_ptr, yy_err_loc_ptr, yy_loc_ptr, yy_loc_print_ptr, yy_err_printf_ptr, yy_err_puts_ptr,
   yy_err_atomic_hook_base_ptr, yy_err_report_ptr, yy_err_syntax_assist_ptr {

string yy_err_number_string(out string yy_string_val, int yy_int_val);
string yy_err_number_string(int yy_int_val);
yy_err_ptr yy_err_self(yy_err_ptr yy_new);
yy_err_ptr yy_err_self();
bool yy_err_printf(string yy_err_fmt, params object [] yy_err_args);
bool yy_err_report(int yy_err_num, params object [] yy_err_args);
} /* public interface yy_err_ptr */


} /* namespace yy_lol */
