using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_dflt_stream_ptr : yy_err_stream_ptr, yy_err_gen_ptr, yy_err_redir_ptr, yy_err_ptr, yy_err_atomic_ptr,
   yy_err_exit_ptr, yy_err_loc_ptr, yy_loc_ptr, yy_loc_print_ptr,
   yy_err_printf_ptr, yy_err_puts_ptr, yy_err_atomic_hook_base_ptr,
   yy_err_report_ptr, yy_err_syntax_assist_ptr, yy_err_fatal_error_ptr,
   yy_err_highest_severity_ptr, yy_err_lookup_ptr, yy_err_max_errors_ptr,
   yy_err_max_warnings_ptr, yy_err_min_display_ptr, yy_err_min_fail_ptr,
   yy_err_total_errors_ptr, yy_err_total_warnings_ptr,
   yy_syna_display_assists_ptr, yy_syna_display_prefix_ptr,
   yy_syna_lookup_ptr {

string yy_err_filename();
string yy_err_filename(string yy_new_filename);
string yy_err_syna_filename();
string yy_err_syna_filename(string yy_new_filename);

} /* public interface yy_err_dflt_stream_ptr */


} /* namespace yy_lol */
