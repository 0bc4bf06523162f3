using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_err_loc_ptr : yy_loc_ptr, yy_loc_print_ptr {
void yy_err_pop_location();
void yy_err_push_location(yy_loc_ptr yy_loc);
} /* public interface yy_err_loc_ptr */


} /* namespace yy_lol */
