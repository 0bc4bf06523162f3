/*
 * Keeps a count of errors found. yy_err_total_errors_obj answers 0 to both the read and the set
 * call and stores nothing. yy_err_total_errors_dflt_obj keeps the count in a field, starting at 0
 * or at a given value, and its setter returns the stored value; for example, setting 4 returns 4.
 * The document's yy_err_reset uses the set overload with 0.
 */
#region yy_err_total_errors_top_section

using System.CodeDom.Compiler;

namespace yy_lol {
    #pragma warning disable 1591
#pragma warning restore 1591

}

#endregion
#region yy_err_total_errors_class
namespace yy_lol {
    #pragma warning disable 1591
    #pragma warning restore 1591
    public class yy_err_total_errors_obj : yy_err_total_errors_ptr {
        public virtual int yy_err_total_errors_found() {
            return 0;
        }
        /// <summary>
        /// Ignores the new value, so a reset through this base class changes nothing and reads stay
        /// 0.
        /// </summary>
        public virtual int yy_err_total_errors_found( int yy_new_err_total_errors_found ) {
            return 0;
        }
        public yy_err_total_errors_obj() {
        }
    }
#endregion

#region yy_err_total_errors_default_class
    #pragma warning disable 1591
    [ GeneratedCode( "Yacc++", "2.5.18.0" ) ]
    public class yy_err_total_errors_dflt_obj : yy_err_total_errors_obj {
        protected int yy_this_err_total_errors_found;
        public yy_err_total_errors_dflt_obj( int yy_new_err_total_errors_found ) {
            yy_this_err_total_errors_found = yy_new_err_total_errors_found;
        }
        public yy_err_total_errors_dflt_obj()  {
            yy_this_err_total_errors_found = 0;
        }
        public override int yy_err_total_errors_found() {
            return yy_this_err_total_errors_found;
        }
        public override int yy_err_total_errors_found( int yy_new_err_total_errors_found ) {
            yy_this_err_total_errors_found = yy_new_err_total_errors_found;
            return yy_this_err_total_errors_found;
        }
    }
}
#pragma warning restore 1591
#endregion
