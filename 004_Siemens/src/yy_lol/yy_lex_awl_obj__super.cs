/*
 * Returns the current parser's top runtime object as the lexer result, or a new object built from
 * -3 and 0 when no parser is set; the reduce value is that result's type.
 */
using System;
using int32 = System.Int32;

namespace yy_lol {
  public  partial class yy_lex_awl_obj {

    public  override yy_ref_obj yy_lex_new_rslt1(){
            return new yy_ref_obj(-3, 0);
    }

    public  override int32 yy_lex_rdc() {
            return yy_lex_rslt().yy_type();
    }

    public  override yy_ref_obj yy_lex_rslt() {
            // Each call without a parser builds a new fallback object.
            if (yy_lex_cur_psr() == null) {
                return yy_lex_new_rslt1();
            }
            return yy_lex_cur_psr().yy_psr_rt_top();
    }
  }
}
