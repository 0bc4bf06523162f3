/*
 * Builds error-reporting objects by composition. yy_err_redir_obj owns one helper object per
 * concern: error and warning limits and totals, severity thresholds, highest severity,
 * syntax-assist display settings, message lookup, output, exit, fatal errors and locations. Most
 * of its public methods simply forward to the matching helper. The constructor wraps each
 * caller-supplied pointer in a redirecting helper, while the location, printf, report and
 * syntax-assist helpers are default objects that are given this object's own yy_err_self()
 * pointer. yy_err_stream_obj supplies a default exit handler and a stream-backed output object,
 * writing to ostream.cout unless a stream is given, and then points the exit handler at itself.
 * yy_err_dflt_stream_obj adds table-driven error and syntax-assist lookup objects whose file names
 * can be read or set.
 */
using System.Resources;
using System.CodeDom.Compiler;

namespace yy_lol {
    #region yy_err_redir_class
    #pragma warning disable 1591

    // When AP messages cannot be directly redirected, yy_err_redir_obj objects 
    // can be used to redirect messages. They do this by providing objects 
    // that default to the methods that they replace.

    [ GeneratedCode( "Yacc++", "2.5.18.0" ) ]
    public class yy_err_redir_obj : yy_err_obj, 
                                    yy_err_redir_ptr,
                                    yy_err_ptr,
                                    yy_err_atomic_ptr,
                                    yy_err_exit_ptr,
                                    yy_err_loc_ptr, 
                                    yy_loc_ptr, 
                                    yy_loc_print_ptr,
                                    yy_err_printf_ptr,
                                    yy_err_puts_ptr,
                                    yy_err_atomic_hook_base_ptr,
                                    yy_err_report_ptr,
                                    yy_err_syntax_assist_ptr,
                                    yy_err_fatal_error_ptr,
                                    yy_err_highest_severity_ptr,
                                    yy_err_lookup_ptr,
                                    yy_err_max_errors_ptr,
                                    yy_err_max_warnings_ptr,
                                    yy_err_min_display_ptr,
                                    yy_err_min_fail_ptr,
                                    yy_err_total_errors_ptr,
                                    yy_err_total_warnings_ptr,
                                    yy_syna_display_assists_ptr,
                                    yy_syna_display_prefix_ptr,
                                    yy_syna_lookup_ptr
    {
        /// <summary>
        /// Each concern has one helper, created once in the constructor and not reassigned anywhere
        /// in this class, so the forwarding methods below call them without null checks.
        /// </summary>
        protected yy_err_max_errors_redir_obj yy_this_err_max_errors_redir_obj;
        protected yy_err_max_warnings_redir_obj yy_this_err_max_warnings_redir_obj;
        protected yy_err_total_errors_redir_obj yy_this_err_total_errors_redir_obj;
        protected yy_err_total_warnings_redir_obj yy_this_err_total_warnings_redir_obj;
        protected yy_err_min_fail_redir_obj yy_this_err_min_fail_redir_obj;
        protected yy_err_min_display_redir_obj yy_this_err_min_display_redir_obj;
        protected yy_err_highest_severity_redir_obj yy_this_err_highest_severity_redir_obj;
        protected yy_syna_display_assists_redir_obj yy_this_syna_display_assists_redir_obj;
        protected yy_syna_display_prefix_redir_obj yy_this_syna_display_prefix_redir_obj;
        /// <summary>
        /// The location helper is a default object built without any caller pointer, so location
        /// push, pop and printing are handled here and are not redirected to a caller-supplied
        /// object.
        /// </summary>
        protected yy_err_loc_dflt_obj yy_this_err_loc_dflt_obj;
        protected yy_err_exit_redir_obj yy_this_err_exit_redir_obj;
        protected yy_err_fatal_error_redir_obj yy_this_err_fatal_error_redir_obj;
        protected yy_err_printf_dflt_obj yy_this_err_printf_dflt_obj;
        protected yy_err_report_dflt_obj yy_this_err_report_dflt_obj;
        protected yy_err_puts_redir_obj yy_this_err_puts_redir_obj;
        protected yy_err_lookup_redir_obj yy_this_err_lookup_redir_obj;
        protected yy_syna_lookup_redir_obj yy_this_syna_lookup_redir_obj;
        protected yy_err_syntax_assist_dflt_obj yy_this_err_syntax_assist_dflt_obj;

        /// <summary>
        /// Each pointer argument is paired with the helper of the same concern. The exit pointer is
        /// called during construction, so it must be non-null or a NullReferenceException is
        /// thrown.
        /// </summary>
        public yy_err_redir_obj( 
            yy_syna_display_assists_ptr yy_new_syna_display_assists_ptr,
            yy_syna_display_prefix_ptr yy_new_syna_display_prefix_ptr,
            yy_err_highest_severity_ptr yy_new_err_highest_severity_ptr,
            yy_err_min_display_ptr yy_new_err_min_display_ptr,
            yy_err_min_fail_ptr yy_new_err_min_fail_ptr,
            yy_err_max_errors_ptr yy_new_err_max_errors_ptr,
            yy_err_max_warnings_ptr yy_new_err_max_warnings_ptr,
            yy_err_total_errors_ptr yy_new_err_total_errors_ptr,
            yy_err_total_warnings_ptr yy_new_err_total_warnings_ptr,
            yy_err_lookup_ptr yy_new_err_lookup_ptr,
            yy_syna_lookup_ptr yy_new_syna_lookup_ptr,
            yy_err_puts_ptr yy_new_err_puts_ptr,
            yy_err_exit_ptr yy_new_err_how_to_exit_ptr,
            yy_err_fatal_error_ptr yy_new_err_how_to_fatal_error_ptr
        ) {
            yy_this_err_max_errors_redir_obj = new yy_err_max_errors_redir_obj( yy_new_err_max_errors_ptr );
            yy_this_err_max_warnings_redir_obj = new yy_err_max_warnings_redir_obj( yy_new_err_max_warnings_ptr );
            yy_this_err_total_errors_redir_obj = new yy_err_total_errors_redir_obj( yy_new_err_total_errors_ptr );
            yy_this_err_total_warnings_redir_obj = new yy_err_total_warnings_redir_obj( yy_new_err_total_warnings_ptr );
            yy_this_err_min_fail_redir_obj = new yy_err_min_fail_redir_obj( yy_new_err_min_fail_ptr );
            yy_this_err_min_display_redir_obj = new yy_err_min_display_redir_obj( yy_new_err_min_display_ptr );
            yy_this_err_highest_severity_redir_obj = new yy_err_highest_severity_redir_obj( yy_new_err_highest_severity_ptr );
            yy_this_syna_display_assists_redir_obj = new yy_syna_display_assists_redir_obj( yy_new_syna_display_assists_ptr );
            yy_this_syna_display_prefix_redir_obj = new yy_syna_display_prefix_redir_obj( yy_new_syna_display_prefix_ptr );
            // The location helper takes no argument, unlike the redirecting helpers around it.
            yy_this_err_loc_dflt_obj = new yy_err_loc_dflt_obj();
            yy_this_err_exit_redir_obj = new yy_err_exit_redir_obj( yy_new_err_how_to_exit_ptr );
            // Registers this object's redirect pointer with the caller's exit handler so the
            // handler can reach it. The fatal-error, printf, report, puts, lookup and
            // syntax-assist helpers are still unassigned at this point, so a call back into them
            // during this registration would meet null fields.
            yy_new_err_how_to_exit_ptr.yy_err_exit_redir_ptr( yy_err_self() as yy_err_redir_ptr );
            yy_this_err_fatal_error_redir_obj = new yy_err_fatal_error_redir_obj( yy_new_err_how_to_fatal_error_ptr );
            yy_this_err_printf_dflt_obj = new yy_err_printf_dflt_obj( yy_err_self() as yy_err_redir_ptr );
            yy_this_err_report_dflt_obj = new yy_err_report_dflt_obj( yy_err_self() as yy_err_redir_ptr );
            // The same puts pointer is also passed as an atomic pointer. The as cast gives null
            // when the supplied object does not implement yy_err_atomic_ptr, and the atomic start
            // and end calls below are routed to this helper.
            yy_this_err_puts_redir_obj = new yy_err_puts_redir_obj( yy_new_err_puts_ptr, yy_new_err_puts_ptr as yy_err_atomic_ptr );
            yy_this_err_lookup_redir_obj = new yy_err_lookup_redir_obj( yy_new_err_lookup_ptr );
            yy_this_syna_lookup_redir_obj = new yy_syna_lookup_redir_obj( yy_new_syna_lookup_ptr );
            // The syntax-assist helper calls back through this pointer for message lookup, the
            // display prefix, atomic brackets and yy_err_puts, so it depends on every helper
            // assigned above.
            yy_this_err_syntax_assist_dflt_obj = new yy_err_syntax_assist_dflt_obj( yy_err_self() as yy_err_redir_ptr );
        }

        /// <summary>
        /// Returns the given pointer when it is non-null and this object otherwise. For example,
        /// yy_err_self(null) yields this, while yy_err_self(p) yields p.
        /// </summary>
        public yy_err_redir_ptr yy_err_self( yy_err_redir_ptr yy_new ) {
            if ( yy_new != null )
                return yy_new;

            return this;
        }

        /// <summary>
        /// Atomic start and end go to the output helper, the same one yy_err_puts writes through.
        /// The syntax-assist helper pairs every start with an end on each of its return paths.
        /// </summary>
        public override void yy_err_atomic_start() { 
            yy_this_err_puts_redir_obj.yy_err_atomic_start();
        }
        public override void yy_err_atomic_end() { 
            yy_this_err_puts_redir_obj.yy_err_atomic_end();
        }
        /// <summary>
        /// Exit is routed to the redirecting exit helper built from the caller's exit pointer, the
        /// same handler that was given this object's pointer during construction.
        /// </summary>
        public override void yy_err_exit() { 
            yy_this_err_exit_redir_obj.yy_err_exit();
        }
        public virtual void yy_err_fatal_error() { 
            yy_this_err_fatal_error_redir_obj.yy_err_fatal_error();
        }
        /// <summary>
        /// The three fatal-error overloads differ only in how many numbers they pass on to the
        /// fatal-error helper.
        /// </summary>
        public virtual void yy_err_fatal_error(int yy_err_num) { 
            yy_this_err_fatal_error_redir_obj.yy_err_fatal_error(yy_err_num);
        }
        public virtual void yy_err_fatal_error(int yy_err_num, int yy_err_aux_num) { 
            yy_this_err_fatal_error_redir_obj.yy_err_fatal_error(yy_err_num,yy_err_aux_num);
        }
        /// <summary>
        /// The syntax-assist helper releases each non-null result with yy_err_lookup_msg_done and
        /// treats a null result as no message for that number, calling no release in that case.
        /// </summary>
        public virtual yy_errmsg_ptr yy_err_lookup_msg(
            int yy_err_num
        ) { 
            return yy_this_err_lookup_redir_obj.yy_err_lookup_msg(
                yy_err_num
            );
        }
        public virtual void yy_err_lookup_msg_done(yy_errmsg_ptr yy_err_msg) { 
            yy_this_err_lookup_redir_obj.yy_err_lookup_msg_done(yy_err_msg);
        }
        /// <summary>
        /// This uses the same lookup-then-release pairing as error messages, applied to
        /// syntax-assist messages by number.
        /// </summary>
        public virtual yy_synamsg_ptr yy_syna_lookup_msg(
            int yy_syna_num
        ) { 
            return yy_this_syna_lookup_redir_obj.yy_syna_lookup_msg(
                yy_syna_num
            );
        }
        public virtual void yy_syna_lookup_msg_done(yy_synamsg_ptr yy_syna_msg) { 
            yy_this_syna_lookup_redir_obj.yy_syna_lookup_msg_done(yy_syna_msg);
        }

        /// <summary>
        /// Push, pop and yy_loc_print_self all share the one default location helper.
        /// </summary>
        public override void yy_err_pop_location() {
           yy_this_err_loc_dflt_obj.yy_err_pop_location();
        }
        public override void yy_err_push_location(yy_loc_ptr yy_loc) {
            yy_this_err_loc_dflt_obj.yy_err_push_location(yy_loc);
        }

        /// <summary>
        /// Returns whatever the output helper returns. The syntax-assist helper treats 0 from a
        /// prefix write as a reason to stop before writing the message.
        /// </summary>
        public override int yy_err_puts(string yy_text) {
            return yy_this_err_puts_redir_obj.yy_err_puts(yy_text);
        }
        public override int yy_err_syntax_assist(int yy_syna_num) { 
            return yy_this_err_syntax_assist_dflt_obj.yy_err_syntax_assist( yy_syna_num );
        }
        public override bool yy_err_vprintf( string yy_err_fmt, params object[] yy_err_args ) {
            return yy_this_err_printf_dflt_obj.yy_err_vprintf( yy_err_fmt, yy_err_args );
        }
        public override bool yy_err_vreport( int yy_err_num, params object[] yy_err_args  ) {
            return yy_this_err_report_dflt_obj.yy_err_vreport( yy_err_num, yy_err_args );
        }
        public override bool yy_loc_print_self(yy_err_ptr yy_this_err) {
            return yy_this_err_loc_dflt_obj.yy_loc_print_self(yy_this_err);
        }
        /// <summary>
        /// Each setting from here on has an overload without arguments that reads the value and a
        /// one-argument overload that sets it. Both return whatever the redirecting helper returns.
        /// </summary>
        public virtual bool yy_syna_display_assists() {
            return yy_this_syna_display_assists_redir_obj.yy_syna_display_assists();
        }
        public virtual bool yy_syna_display_assists( bool yy_new_value ) {
            return yy_this_syna_display_assists_redir_obj.yy_syna_display_assists( yy_new_value );
        }
        /// <summary>
        /// The highest-severity helper has separate read, set, update and reset calls, each
        /// forwarded unchanged.
        /// </summary>
        public virtual int yy_err_highest_severity_found() {
            return yy_this_err_highest_severity_redir_obj.yy_err_highest_severity_found();
        }
        public virtual int yy_err_highest_severity_found( int yy_new_value ) {
            return yy_this_err_highest_severity_redir_obj.yy_err_highest_severity_found( yy_new_value );
        }
        public virtual int yy_err_highest_severity_found_update( int yy_new_value ) {
            return yy_this_err_highest_severity_redir_obj.yy_err_highest_severity_found_update( yy_new_value );
        }
        public virtual int yy_err_highest_severity_found_reset() {
            return yy_this_err_highest_severity_redir_obj.yy_err_highest_severity_found_reset();
        }
        public virtual int yy_err_max_errors_allowed() {
            return yy_this_err_max_errors_redir_obj.yy_err_max_errors_allowed();
        }
        public virtual int yy_err_max_errors_allowed( int yy_new_value ) {
            return yy_this_err_max_errors_redir_obj.yy_err_max_errors_allowed( yy_new_value );
        }
        /// <summary>
        /// Checks a caller-supplied error count against the limit. The parameterless overload below
        /// supplies the stored total instead.
        /// </summary>
        public virtual bool yy_err_max_errors_allowed_check( int yy_err_total_errors_found ) {
            return yy_this_err_max_errors_redir_obj.yy_err_max_errors_allowed_check( yy_err_total_errors_found );
        }
        /// <summary>
        /// Combines two helpers: the total-errors helper's current count is passed to the
        /// max-errors helper's check. For example, a stored total of 3 is checked as
        /// yy_err_max_errors_allowed_check(3).
        /// </summary>
        public virtual bool yy_err_max_errors_allowed_check() {
            return yy_this_err_max_errors_redir_obj.yy_err_max_errors_allowed_check( yy_this_err_total_errors_redir_obj.yy_err_total_errors_found() );
        }
        public virtual int yy_err_max_warnings_allowed() {
            return yy_this_err_max_warnings_redir_obj.yy_err_max_warnings_allowed();
        }
        public virtual int yy_err_max_warnings_allowed( int yy_new_value ) {
            return yy_this_err_max_warnings_redir_obj.yy_err_max_warnings_allowed( yy_new_value );
        }
        public virtual bool yy_err_max_warnings_allowed_check( int yy_err_total_warnings_found ) {
            return yy_this_err_max_warnings_redir_obj.yy_err_max_warnings_allowed_check( yy_err_total_warnings_found );
        }
        /// <summary>
        /// Uses the same combination for warnings, taking the count from the total-warnings helper.
        /// </summary>
        public virtual bool yy_err_max_warnings_allowed_check() {
            return yy_this_err_max_warnings_redir_obj.yy_err_max_warnings_allowed_check( yy_this_err_total_warnings_redir_obj.yy_err_total_warnings_found() );
        }
        /// <summary>
        /// The display and fail thresholds each pair a stored value with a test of a given
        /// severity, and both are answered by their own helper.
        /// </summary>
        public virtual int yy_err_min_severity_to_display() {
            return yy_this_err_min_display_redir_obj.yy_err_min_severity_to_display();
        }
        public virtual int yy_err_min_severity_to_display( int yy_new_value ) {
            return yy_this_err_min_display_redir_obj.yy_err_min_severity_to_display( yy_new_value );
        }
        public virtual bool yy_err_severity_too_low_to_display( int yy_err_severity ) {
            return yy_this_err_min_display_redir_obj.yy_err_severity_too_low_to_display( yy_err_severity );
        }
        public virtual int yy_err_min_severity_to_fail() {
            return yy_this_err_min_fail_redir_obj.yy_err_min_severity_to_fail();
        }
        public virtual int yy_err_min_severity_to_fail( int yy_new_value ) {
            return yy_this_err_min_fail_redir_obj.yy_err_min_severity_to_fail( yy_new_value );
        }
        public virtual bool yy_err_severity_too_low_to_fail( int yy_err_severity ) {
            return yy_this_err_min_fail_redir_obj.yy_err_severity_too_low_to_fail( yy_err_severity );
        }
        /// <summary>
        /// Clears the running state in three steps through the virtual methods, so any override of
        /// them also takes part in a reset. Error and warning limits and the display and fail
        /// thresholds are left unchanged.
        /// </summary>
        public virtual void yy_err_reset() {
            yy_err_highest_severity_found_reset();
            yy_err_total_errors_found( 0 );
            yy_err_total_warnings_found( 0 );
        }
        /// <summary>
        /// A null result here makes the syntax-assist helper fill in a prefix before writing.
        /// </summary>
        public virtual string yy_syna_display_prefix() {
            return yy_this_syna_display_prefix_redir_obj.yy_syna_display_prefix();
        }
        public virtual string yy_syna_display_prefix( string yy_new_value ) {
            return yy_this_syna_display_prefix_redir_obj.yy_syna_display_prefix( yy_new_value );
        }
        /// <summary>
        /// The syntax-assist helper does not read these totals. The parameterless limit checks
        /// above and yy_err_reset use them.
        /// </summary>
        public virtual int yy_err_total_errors_found() {
            return yy_this_err_total_errors_redir_obj.yy_err_total_errors_found();
        }
        public virtual int yy_err_total_errors_found( int yy_new_value ) {
            return yy_this_err_total_errors_redir_obj.yy_err_total_errors_found( yy_new_value );
        }
        public virtual int yy_err_total_warnings_found() {
            return yy_this_err_total_warnings_redir_obj.yy_err_total_warnings_found();
        }
        public virtual int yy_err_total_warnings_found( int yy_new_value ) {
            return yy_this_err_total_warnings_redir_obj.yy_err_total_warnings_found( yy_new_value );
        }

//======================= yy_err_atomic_hook_base_ptr ==========================//
#region yy_err_atomic_hook_base_ptr
//======================================================================//
        public override yy_err_atomic_hook_ptr yy_err_is_atomic_hook_obj() { 
            // Returns null unless the runtime object also implements yy_err_atomic_hook_ptr, which
            // is not in this class's own interface list.
            return this as yy_err_atomic_hook_ptr;
        }
#endregion


//======================= yy_err_redir_ptr ==========================//
#region yy_err_redir_ptr
//======================================================================//
        public virtual yy_err_redir_ptr yy_err_fatal_redir_ptr() {
            // The getter returns null at this level.
            return null;
        }
//======================================================================//
        public virtual yy_err_redir_ptr yy_err_fatal_redir_ptr( yy_err_redir_ptr yy_new_this_err_ptr ) {
            // The setter discards its argument and also returns null, so nothing is stored here.
            return null;
        }
#endregion
    }
#pragma warning restore 1591
#endregion

    #region yy_err_stream_class
    #pragma warning disable 1591

    /// <summary>
    /// An error object whose output goes to a stream. Every constructor builds a default exit
    /// handler with no target and a stream-backed puts object, and passes both, with the message
    /// tables, to the base constructor. It then points the exit handler at this object. The
    /// overloads drop arguments from the end, using 0 for a missing count, null for a missing table
    /// and ostream.cout for a missing stream.
    /// </summary>
    [ GeneratedCode( "Yacc++", "2.5.18.0" ) ]
    public class yy_err_stream_obj : yy_err_gen_obj,
                                     yy_err_stream_ptr,
                                     yy_err_gen_ptr,
                                     yy_err_redir_ptr,
                                     yy_err_ptr,
                                     yy_err_atomic_ptr,
                                     yy_err_exit_ptr,
                                     yy_err_loc_ptr,
                                     yy_loc_ptr,
                                     yy_loc_print_ptr,
                                     yy_err_printf_ptr,
                                     yy_err_puts_ptr,
                                     yy_err_atomic_hook_base_ptr,
                                     yy_err_report_ptr,
                                     yy_err_syntax_assist_ptr,
                                     yy_err_fatal_error_ptr,
                                     yy_err_highest_severity_ptr,
                                     yy_err_lookup_ptr,
                                     yy_err_max_errors_ptr,
                                     yy_err_max_warnings_ptr,
                                     yy_err_min_display_ptr,
                                     yy_err_min_fail_ptr,
                                     yy_err_total_errors_ptr,
                                     yy_err_total_warnings_ptr,
                                     yy_syna_display_assists_ptr,
                                     yy_syna_display_prefix_ptr,
                                     yy_syna_lookup_ptr
    {
        public yy_err_stream_obj( 
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max,
            yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
            int yy_new_syna_tbl_max,
            ostream yy_new_err_puts_stream
        ) : base (
            yy_new_err_tbl, 
            yy_new_err_tbl_max, 
            yy_new_syna_tbl,
            yy_new_syna_tbl_max,
            new yy_err_exit_dflt_obj( null ),
            new yy_err_puts_stream_obj( yy_new_err_puts_stream )
        ) {
            // The exit handler was created with null because this object could not be passed while
            // the base arguments were being built. It is fetched back from the exit redirect
            // helper and pointed at this object here.
            yy_this_err_exit_redir_obj.yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr( this );
        }

        // This overload is the same as the one above except that output goes to ostream.cout.
        public yy_err_stream_obj( 
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max,
            yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
            int yy_new_syna_tbl_max
        ) : base (
            yy_new_err_tbl, 
            yy_new_err_tbl_max, 
            yy_new_syna_tbl,
            yy_new_syna_tbl_max,
            new yy_err_exit_dflt_obj( null ),
            new yy_err_puts_stream_obj( ostream.cout)
        ) {
            yy_this_err_exit_redir_obj.yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr( this );
        }

        // Takes a syntax-assist table but passes 0 as its count to the base.
        public yy_err_stream_obj( 
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max,
            yy_synamsg_dflt_ptr[] yy_new_syna_tbl
        ) : base (
            yy_new_err_tbl, 
            yy_new_err_tbl_max, 
            yy_new_syna_tbl,
            0,
            new yy_err_exit_dflt_obj( null ),
            new yy_err_puts_stream_obj( ostream.cout)
        ) {
            yy_this_err_exit_redir_obj.yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr( this );
        }

        // Has no syntax-assist table: null is passed with a count of 0.
        public yy_err_stream_obj( 
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max
        ) : base (
            yy_new_err_tbl, 
            yy_new_err_tbl_max,
            null,
            0,
            new yy_err_exit_dflt_obj( null ),
            new yy_err_puts_stream_obj( ostream.cout)
        ) {
            yy_this_err_exit_redir_obj.yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr( this );
        }

        // The error table is passed with a count of 0, and there is no syntax-assist table.
        public yy_err_stream_obj( 
            yy_errmsg_dflt_ptr[] yy_new_err_tbl
        ) : base (
            yy_new_err_tbl, 
            0,
            null,
            0,
            new yy_err_exit_dflt_obj( null ),
            new yy_err_puts_stream_obj( ostream.cout )
        ) {
            yy_this_err_exit_redir_obj.yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr( this );
        }

        // Has no tables at all and writes to ostream.cout.
        public yy_err_stream_obj() : base (
            null, 
            0,
            null,
            0,
            new yy_err_exit_dflt_obj( null ),
            new yy_err_puts_stream_obj( ostream.cout )
        ) {
            yy_this_err_exit_redir_obj.yy_err_how_to_exit_ptr().yy_err_exit_redir_ptr( this );
        }

        // Reads the stream from the object that puts currently prints to. That object must still
        // be a yy_err_puts_stream_obj, because the as cast gives null for any other type and the
        // call then throws NullReferenceException.
        public ostream yy_err_output_stream() { 
            return ( yy_this_err_puts_redir_obj.yy_err_puts_to_print_to_ptr() as yy_err_puts_stream_obj ).yy_err_output_stream();
        }
        // Replaces the stream on the same puts target, with the same type requirement, and returns
        // what that object's setter returns.
        public virtual ostream yy_err_output_stream( ostream yy_new_err_puts_stream ) { 
            return ( yy_this_err_puts_redir_obj.yy_err_puts_to_print_to_ptr() as yy_err_puts_stream_obj ).yy_err_output_stream( yy_new_err_puts_stream );
        }
    }
#pragma warning restore 1591
#endregion

    #region yy_err_dflt_stream_class
    #pragma warning disable 1591

    // with all the other error mechanisms in place, you can use this class 
    // "directly." this instantiates the string to message conversion
    // routines for the error and syntax assist messages.
    [ GeneratedCode( "Yacc++", "2.5.18.0" ) ]
    public class yy_err_dflt_stream_obj : yy_err_stream_obj,
                                          yy_err_dflt_stream_ptr,
                                          yy_err_stream_ptr,
                                          yy_err_gen_ptr,
                                          yy_err_redir_ptr,
                                          yy_err_ptr,
                                          yy_err_atomic_ptr,
                                          yy_err_exit_ptr,
                                          yy_err_loc_ptr,
                                          yy_loc_ptr,
                                          yy_loc_print_ptr,
                                          yy_err_printf_ptr,
                                          yy_err_puts_ptr,
                                          yy_err_atomic_hook_base_ptr,
                                          yy_err_report_ptr,
                                          yy_err_syntax_assist_ptr,
                                          yy_err_fatal_error_ptr,
                                          yy_err_highest_severity_ptr,
                                          yy_err_lookup_ptr,
                                          yy_err_max_errors_ptr,
                                          yy_err_max_warnings_ptr,
                                          yy_err_min_display_ptr,
                                          yy_err_min_fail_ptr,
                                          yy_err_total_errors_ptr,
                                          yy_err_total_warnings_ptr,
                                          yy_syna_display_assists_ptr,
                                          yy_syna_display_prefix_ptr,
                                          yy_syna_lookup_ptr
    {
        // Table-driven lookup helpers for error and syntax-assist messages. They are built in the
        // constructor bodies, after the base constructor has finished, from this object's
        // yy_err_self() pointer and the same tables given to the base.
        protected yy_err_lookup_file_obj yy_this_err_lookup_file_obj;
        protected yy_syna_lookup_file_obj yy_this_syna_lookup_file_obj;

        // Each constructor forwards the tables and stream to yy_err_stream_obj and then builds
        // both lookup helpers. Overloads that lack an argument give the lookup helper fewer
        // arguments, rather than the 0 or null that the base receives.
        public yy_err_dflt_stream_obj(
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max,
            yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
            int yy_new_syna_tbl_max,
            ostream yy_stream
        ) : base (
            yy_new_err_tbl,
            yy_new_err_tbl_max,
            yy_new_syna_tbl,
            yy_new_syna_tbl_max,
            yy_stream
        ) {
            // The error lookup helper receives the same table and count as the base.
            yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj( 
                yy_err_self(), yy_new_err_tbl, yy_new_err_tbl_max
            );
            yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
                yy_err_self(), yy_new_syna_tbl, yy_new_syna_tbl_max
            );
        }

        public yy_err_dflt_stream_obj(
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max,
            yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
            int yy_new_syna_tbl_max
        ) : base (
            yy_new_err_tbl,
            yy_new_err_tbl_max,
            yy_new_syna_tbl,
            yy_new_syna_tbl_max,
            ostream.cout
        ) {
            yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj( 
                yy_err_self(), yy_new_err_tbl, yy_new_err_tbl_max
            );
            yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
                yy_err_self(), yy_new_syna_tbl, yy_new_syna_tbl_max
            );
        }

        public yy_err_dflt_stream_obj(
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max,
            yy_synamsg_dflt_ptr[] yy_new_syna_tbl
        ) : base (
            yy_new_err_tbl,
            yy_new_err_tbl_max,
            yy_new_syna_tbl,
            0,
            ostream.cout
        ) {
            yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj( 
                yy_err_self(), yy_new_err_tbl, yy_new_err_tbl_max
            );
            // The syntax-assist lookup helper gets the table but no count, while the base received
            // 0 as the count.
            yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
                yy_err_self(), yy_new_syna_tbl
            );
        }

        public yy_err_dflt_stream_obj(
            yy_errmsg_dflt_ptr[] yy_new_err_tbl,
            int yy_new_err_tbl_max
        ) : base (
            yy_new_err_tbl,
            yy_new_err_tbl_max,
            null,
            0,
            ostream.cout
        ) {
            yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj( 
                yy_err_self(), yy_new_err_tbl, yy_new_err_tbl_max
            );
            // With no syntax-assist table, the lookup helper gets only the error object pointer.
            yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
                yy_err_self()
            );
        }

        public yy_err_dflt_stream_obj(
            yy_errmsg_dflt_ptr[] yy_new_err_tbl
        ) : base (
            yy_new_err_tbl,
            0,
            null,
            0,
            ostream.cout
        ) {
            yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj( 
                yy_err_self(), yy_new_err_tbl
            );
            yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
                yy_err_self()
            );
        }

        // Both lookup helpers get only the error object pointer, and output goes to ostream.cout.
        public yy_err_dflt_stream_obj() : base (
            null,
            0,
            null,
            0,
            ostream.cout
        ) {
            yy_this_err_lookup_file_obj = new yy_err_lookup_file_obj( 
                yy_err_self()
            );
            yy_this_syna_lookup_file_obj = new yy_syna_lookup_file_obj(
                yy_err_self()
            );
        }

        // The file names are held by the lookup helpers, not by this object.
        public string yy_err_filename() { 
            return yy_this_err_lookup_file_obj.yy_err_filename();
        }
        public virtual string yy_err_filename(string yy_new_filename) { 
            return yy_this_err_lookup_file_obj.yy_err_filename(yy_new_filename);
        }
        // The syntax-assist file name is kept separately from the error message file name.
        public string yy_err_syna_filename() { 
            return yy_this_syna_lookup_file_obj.yy_err_syna_filename();
        }
        public virtual string yy_err_syna_filename(string yy_new_filename) { 
            return yy_this_syna_lookup_file_obj.yy_err_syna_filename(yy_new_filename);
        }

        protected enum yy_err_fmt_max_enum {
            yy_err_fmt_max_ = 1024
        };
    }
}
#pragma warning restore 1591
#endregion
