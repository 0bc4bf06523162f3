using System.CodeDom.Compiler;
namespace yy_lol {
[GeneratedCodeAttribute("Yacc++", "2.5.18.0")]
public interface yy_errmsg_cache_ptr : yy_errmsg_dflt_ptr, yy_errmsg_ptr {
yy_errmsg_cache_ptr yy_errmsg_less_ptr();
yy_errmsg_cache_ptr yy_errmsg_less_ptr(yy_errmsg_cache_ptr
   yy_new_less_ptr);
yy_errmsg_cache_ptr yy_errmsg_more_ptr();
yy_errmsg_cache_ptr yy_errmsg_more_ptr(yy_errmsg_cache_ptr
   yy_new_more_ptr);
yy_errmsg_cache_ptr yy_errmsg_parent_ptr();
yy_errmsg_cache_ptr yy_errmsg_parent_ptr
   (yy_errmsg_cache_ptr yy_new_par_ptr);
} /* public interface yy_errmsg_cache_ptr */


} /* namespace yy_lol */
