/*
 * Supplies the lexer's result, taken from the current parser's yy_psr_rt_top when a parser is
 * attached and otherwise built by yy_lex_new_rslt, and yy_lex_rdc reports that result's yy_type.
 */
namespace yy_lol
{
    public partial class yy_lex_tiaawl_obj : yy_lex_obj_small, yy_lex_tiaawl_ptr, yy_lex_ptr_small, yy_lex_ptr, yy_buf_ptr, yy_buf_loc_ptr, yy_loc_ptr, yy_loc_print_ptr
    {
        public override yy_ref_obj yy_lex_new_rslt1()
        {
            return new yy_ref_obj(-3, 0);
        }

        public override int yy_lex_rdc()
        {
            return yy_lex_rslt().yy_type();
        }

        public override yy_ref_obj yy_lex_rslt()
        {
            // With no current parser there is no stack top to read, so a newly created result is
            // returned instead.
            if (yy_lex_cur_psr() == null)
            {
                return yy_lex_new_rslt();
            }
            return yy_lex_cur_psr().yy_psr_rt_top();
        }
    }
}
