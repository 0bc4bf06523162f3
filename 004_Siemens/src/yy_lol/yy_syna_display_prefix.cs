/*
 * Holds the prefix written before syntax-assist messages, in three forms. The base object reads
 * and sets as null, the default object stores the string, and the redirecting object forwards both
 * calls to another prefix pointer that can be swapped at run time. A null result from the getter
 * makes the syntax-assist helper fill in a prefix. A setter that does not store leaves the prefix
 * null, so only the message text is written.
 */
#region yy_syna_display_prefix_top_section

using System.CodeDom.Compiler;

namespace yy_lol {
    #pragma warning disable 1591
    #pragma warning restore 1591

}

#endregion


#region yy_syna_display_prefix_class
namespace yy_lol {
    #pragma warning disable 1591
    public class yy_syna_display_prefix_obj : yy_syna_display_prefix_ptr {
        public virtual string yy_syna_display_prefix() {
            return null;
        }
        public virtual string yy_syna_display_prefix( string yy_new_syna_display_prefix ) {
            return null;
        }
        public yy_syna_display_prefix_obj() {
        }
    }
    #pragma warning restore 1591
#endregion

#region yy_syna_display_prefix_default_class
    #pragma warning disable 1591
    [ GeneratedCode( "Yacc++", "2.5.18.0" ) ]
    public class yy_syna_display_prefix_dflt_obj : yy_syna_display_prefix_obj {
        protected string yy_this_syna_display_prefix;
        public yy_syna_display_prefix_dflt_obj( string yy_new_syna_display_prefix ) {
            yy_this_syna_display_prefix = yy_new_syna_display_prefix;
        }
        public yy_syna_display_prefix_dflt_obj() {
            yy_this_syna_display_prefix = null;
        }
        public override string yy_syna_display_prefix() {
            return yy_this_syna_display_prefix;
        }
        /// <summary>
        /// Stores the new prefix, null included, and returns it.
        /// </summary>
        public override string yy_syna_display_prefix( string yy_new_syna_display_prefix) {
            yy_this_syna_display_prefix = yy_new_syna_display_prefix;
            return yy_this_syna_display_prefix;
        }
    }
    #pragma warning restore 1591
#endregion

#region yy_syna_display_prefix_redir_class
    #pragma warning disable 1591

    // When AP messages cannot be directly redirected, yy_err_redir_obj objects 
    // can be used to redirect messages. They do this by providing objects 
    // that default to the methods that they replace, something like the 
    // code here except that we provide several redir objs per class.

    [ GeneratedCode( "Yacc++", "2.5.18.0" ) ]
    public class yy_syna_display_prefix_redir_obj : yy_syna_display_prefix_obj {
        protected yy_syna_display_prefix_ptr yy_this_syna_display_prefix_ptr;
        public yy_syna_display_prefix_redir_obj( 
            yy_syna_display_prefix_ptr yy_new_syna_display_prefix_ptr
        ) {
            yy_this_syna_display_prefix_ptr = yy_new_syna_display_prefix_ptr;
        }
        public yy_syna_display_prefix_redir_obj() {
            yy_this_syna_display_prefix_ptr = null;
        }
        /// <summary>
        /// With no target, both calls return null and the setter keeps nothing. For example,
        /// setting "&gt; " on an unbound redirect returns null, and the next read is still null.
        /// </summary>
        public override string yy_syna_display_prefix() {
            if ( yy_this_syna_display_prefix_ptr != null )
                return yy_this_syna_display_prefix_ptr.yy_syna_display_prefix();
            return null;
        }
        public override string yy_syna_display_prefix( string yy_new_syna_display_prefix) {
            if ( yy_this_syna_display_prefix_ptr != null )
                return yy_this_syna_display_prefix_ptr.yy_syna_display_prefix(
                    yy_new_syna_display_prefix
                );
            return null;
        }

        public yy_syna_display_prefix_ptr yy_redir_syna_display_prefix_ptr() {
            return yy_this_syna_display_prefix_ptr;
        }
        /// <summary>
        /// Swaps the target pointer, so later reads and sets go to the new target, and passing null
        /// makes them return null. The old target's stored prefix is not copied across.
        /// </summary>
        public virtual yy_syna_display_prefix_ptr yy_redir_syna_display_prefix_ptr( 
            yy_syna_display_prefix_ptr yy_new_syna_display_prefix_ptr
        ) {
            yy_this_syna_display_prefix_ptr = yy_new_syna_display_prefix_ptr;
            return yy_this_syna_display_prefix_ptr;
        }
    }
#pragma warning restore 1591
#endregion
}
