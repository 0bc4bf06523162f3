using System.CodeDom.Compiler;

namespace yy_lol
{
    
    
    /// <summary>
    /// Implements a default basic abstract symbol.
    /// </summary>
    /// <seealso cref="yy_err_ptr" />
    /// <seealso cref="yy_sym_ptr" />
    /// <seealso cref="yy_const" />
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public abstract class yy_sym_obj :
        yy_const,
        yy_sym_ptr
    {
        #region Operations
        
        /// <summary>
        /// Checks to see if the specified symbol pointer is valid.
        /// </summary>
        /// <param name="yy_this_sym"> the symbol pointer
        /// </param>
        /// <returns> true if the argument is not null and the
        /// validity predicate in the argument returns true; otherwise, false
        /// </returns>
        public static bool yy_sym_valid_ptr(yy_sym_ptr yy_this_sym)
        {
            return((yy_this_sym != null) && yy_this_sym.yy_sym_valid_obj());
        }
        
        /// <summary>
        /// Determines if this symbol is valid.
        /// </summary>
        /// <returns> 
        /// true always to indicate this symbol is valid
        /// </returns>
        public virtual bool yy_sym_valid_obj()
        {
            return(true);
        }
        
        /// <summary>
        /// Dumps the the specified error message device.
        /// </summary>
        /// <param name="yy_this_err_obj">   the error-message device 
        /// </param>
        /// <param name="yy_dmp_title">  The dump title  </param>
        public abstract void yy_sym_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title);
        /// <summary>
        /// Gets the symbol flags.
        /// </summary>
        /// <returns> the flags </returns>
        public abstract int yy_sym_flags();
        /// <summary>
        /// Sets the symbol flags.
        /// </summary>
        /// <param name="yy_new_flags">the new flags
        /// </param>
        /// <returns> the flags </returns>
        public abstract int yy_sym_flags(int yy_new_flags);
        /// <summary>
        /// Gets the symbol text length.
        /// </summary>
        /// <returns> the text length </returns>
        public abstract int yy_sym_len();
        /// <summary>
        /// Sets the symbol text length.
        /// </summary>
        /// <param name="yy_new_len">the new text length
        /// </param>
        /// <returns> the new text length </returns>
        public abstract int yy_sym_len(int yy_new_len);
        /// <summary>
        /// Gets the symbol text.
        /// </summary>
        /// <returns> the text </returns>
        public abstract string yy_sym_str();
        /// <summary>
        /// Sets the symbol text.
        /// </summary>
        /// <param name="yy_new_str_ptr">the new text
        /// </param>
        /// <returns> the new text </returns>
        public abstract string yy_sym_str(string yy_new_str_ptr);
        /// <summary>
        /// Gets the symbol token type.
        /// </summary>
        /// <returns> the token type </returns>
        public abstract int yy_sym_tkn_type();
        /// <summary>
        /// Sets the symbol token type.
        /// </summary>
        /// <param name="yy_new_tkn_type">the new token type
        /// </param>
        /// <returns> the new token type </returns>
        public abstract int yy_sym_tkn_type(int yy_new_tkn_type);
        /// <summary>
        /// Gets the symbol type.
        /// </summary>
        /// <returns> the symbol type </returns>
        public abstract int yy_sym_type();
        /// <summary>
        /// Sets the symbol type.
        /// </summary>
        /// <param name="yy_new_type">the new symbol type
        /// </param>
        /// <returns> the new symbol type </returns>
        public abstract int yy_sym_type(int yy_new_type);
        #endregion
    }
}
