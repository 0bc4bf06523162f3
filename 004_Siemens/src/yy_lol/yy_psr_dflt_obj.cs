namespace yy_lol
{
    /// <summary>
    /// Implements the default parser object.
    /// </summary>
    public class yy_psr_dflt_obj :
        yy_psr_tiaawl_obj,
        yy_psr_dflt_ptr
    {
        
        /// <summary>
        /// Constructs a new parser for the specified lexer.  Partial arguments
        /// can be provided.
        /// </summary>
        /// <param name="yy_this_lex_obj_ptr">
        /// the lexer
        /// </param>
        /// <param name="yy_psr_new_class">
        /// the parser class
        /// </param>
        /// <param name="yy_psr_new_start">
        /// the parser start state
        /// </param>
        /// <param name="yy_psr_new_left_max">
        /// the maximum lookahead size
        /// </param>
        /// <param name="yy_psr_new_rt_max">
        /// the maximum reduce state stack size
        /// </param>
        /// <param name="yy_psr_new_rdc_max">
        /// the rescan area size
        /// </param>
        public yy_psr_dflt_obj(
            yy_lex_ptr yy_this_lex_obj_ptr,
            int yy_psr_new_class,
            int yy_psr_new_start,
            int yy_psr_new_left_max,
            int yy_psr_new_rt_max,
            int yy_psr_new_rdc_max) :
            base(
            yy_this_lex_obj_ptr,
            yy_psr_new_class,
            yy_psr_new_start,
            yy_psr_new_left_max,
            yy_psr_new_rt_max,
            yy_psr_new_rdc_max)
        {
        }
        
        /// <summary>
        /// Constructs a new parser for the specified lexer.
        /// </summary>
        /// <param name="yy_this_lex_obj_ptr">
        /// the lexer
        /// </param>
        /// <param name="yy_psr_new_class">
        /// the parser class
        /// </param>
        /// <param name="yy_psr_new_start">
        /// the parser start state
        /// </param>
        public yy_psr_dflt_obj(
            yy_lex_ptr yy_this_lex_obj_ptr, int yy_psr_new_class,
            int yy_psr_new_start) :
            base(yy_this_lex_obj_ptr, yy_psr_new_class, yy_psr_new_start)
        {
        }
        #region Attributes
        #endregion
        #region Operations
        #endregion
    }
}
