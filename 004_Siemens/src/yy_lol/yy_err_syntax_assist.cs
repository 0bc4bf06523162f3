/*
 * Provides syntax-assist output. The base yy_err_syntax_assist_obj does nothing and returns 0.
 * yy_err_syntax_assist_dflt_obj looks up the message for a number and writes it through an error
 * object it is given, working entirely through that object's lookup, display-prefix, atomic and
 * puts methods, so it needs the constructor that takes a non-null pointer.
 */
#region yy_err_top_section
using std;

using System.CodeDom.Compiler;

namespace yy_lol {
}

#endregion

#region yy_err_syntax_assist_class
namespace yy_lol {
    #pragma warning disable 1591
    public class yy_err_syntax_assist_obj : yy_const, yy_err_syntax_assist_ptr {
        public virtual int yy_err_syntax_assist( int yy_err_num ) {
            return 0;
        }
        public yy_err_syntax_assist_obj() {
        }
    }
    #pragma warning restore 1591
    #endregion

    #region yy_err_syntax_assist_default_class
    #pragma warning disable 1591

    [ GeneratedCode( "Yacc++", "2.5.18.0" ) ]
    public class yy_err_syntax_assist_dflt_obj : yy_err_syntax_assist_obj {
        protected yy_err_redir_ptr yy_this_err_ptr;
        public yy_err_syntax_assist_dflt_obj( yy_err_redir_ptr yy_new_err_ptr ) {
            yy_this_err_ptr = yy_new_err_ptr;
        }
        public yy_err_syntax_assist_dflt_obj() {
            yy_this_err_ptr = null;
        }
        /// <summary>
        /// Returns 0 when no message is found or when writing the prefix returns 0, and otherwise
        /// returns the result of writing the message text. For example, an unknown number 7 is
        /// turned into a string, reported as message 125, and 0 is returned.
        /// </summary>
        public override int yy_err_syntax_assist( int yy_syna_num ) {
        int yy_err_result;
        // yy_this_err_ptr must be non-null here. The parameterless constructor leaves it null, and
        // this first call would then throw.
        yy_synamsg_ptr yy_syna = yy_this_err_ptr.yy_syna_lookup_msg( yy_syna_num );
        if ( yy_syna == null ) {
            /* if there's no message to display ... */
            string yy_err_num_expanded;
            yy_err.yy_err_number_string( out yy_err_num_expanded, yy_syna_num );
            yy_this_err_ptr.yy_err_report( 125, yy_err_num_expanded );
            /* then "display" an empty string */
            return 0;
        }

        /*
         * first, if so far there is no display prefix, make one up
         * from the message table, or else use the default
         */

        if ( (( yy_syna_display_prefix_ptr )yy_this_err_ptr).yy_syna_display_prefix() == null ) {
            // The casts to yy_syna_display_prefix_ptr are direct casts and throw
            // InvalidCastException if the error object lacks that interface. The prefix comes from
            // message -11's format when that message exists and from a fixed default otherwise.
            // When the setter stores the prefix, later calls find it set and skip this step.
            yy_errmsg_ptr yy_err = yy_this_err_ptr.yy_err_lookup_msg( -11 );
            if ( yy_err == null ) {
                /* use the default */
                (( yy_syna_display_prefix_ptr )yy_this_err_ptr).yy_syna_display_prefix( "  -.  " );
            } else {
                (( yy_syna_display_prefix_ptr )yy_this_err_ptr).yy_syna_display_prefix( yy_err.yy_errmsg_format() );
                yy_this_err_ptr.yy_err_lookup_msg_done( yy_err );
            }
        }

        // The prefix and the message are written between atomic start and end. Each return path
        // after this releases the looked-up message and ends the atomic section.
        yy_this_err_ptr.yy_err_atomic_start();
        // The prefix can still be null here when the setter did not store it, and then only the
        // message is written.
        if ( (( yy_syna_display_prefix_ptr )yy_this_err_ptr).yy_syna_display_prefix() != null ) {
            yy_err_result = yy_this_err_ptr.yy_err_puts(
                (( yy_syna_display_prefix_ptr )yy_this_err_ptr).yy_syna_display_prefix()
            );
            // A 0 from writing the prefix skips the message text.
            if ( yy_err_result == 0 ) {
                yy_this_err_ptr.yy_syna_lookup_msg_done( yy_syna );
                yy_this_err_ptr.yy_err_atomic_end();
                return 0;
            }
        }

        /* output the syntax assist message */
        yy_err_result = yy_this_err_ptr.yy_err_puts( yy_syna.yy_synamsg_message() );

        yy_this_err_ptr.yy_syna_lookup_msg_done( yy_syna );
        yy_this_err_ptr.yy_err_atomic_end();
        return yy_err_result;
    }
#pragma warning restore 1591
        public enum yy_err_msg_max_enum {
            yy_err_msg_max_ = 1024
        }
    }
}
#endregion
