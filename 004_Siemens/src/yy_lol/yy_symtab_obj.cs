using System.CodeDom.Compiler;

namespace yy_lol
{
    /// <summary>
    /// Implements a default basic abstract symbol table.
    /// </summary>
    /// <seealso cref="yy_err_ptr" />
    /// <seealso cref="yy_const" />
    /// <seealso cref="yy_symtab_ptr" />
    [GeneratedCode ("Yacc++", "2.5.18.0")]
    public abstract class yy_symtab_obj :
        yy_const,
        yy_symtab_ptr
    {
        #region Operations

        /// <summary>
        /// Checks to see if the specified symbol table pointer is valid.
        /// </summary>
        /// <param name="yy_this_symtab"> the symbol table pointer
        /// </param>
        /// <returns> true if the argument is not null and the validity predicate
        /// in the argument returns true; otherwise, false </returns>
        public static bool yy_symtab_valid_ptr (yy_symtab_ptr yy_this_symtab)
        {
            return (yy_this_symtab != null &&
                    yy_this_symtab.yy_symtab_valid_obj());
        }
        
        
        /// <summary>
        /// Determines if this symbol table is valid.
        /// </summary>
        /// <returns> true if valid; otherwise, false </returns>
        public virtual bool yy_symtab_valid_obj ()
        {
            return(true);
        }
        
        /// <summary>
        /// Dumps the the specified error message device.
        /// </summary>
        /// <param name="yy_this_err_obj">   the error message device 
        /// </param>
        /// <param name="yy_dmp_title">  the dump title </param>
        public abstract void yy_symtab_dmp (yy_err_ptr yy_this_err_obj, string yy_dmp_title);
        /// <summary>
        /// Determines if this symbol table is treating keywords
        /// as case-insensitive.
        /// </summary>
        /// <returns> 
        /// true if keywords are case-insensitive; otherwise, false
        /// </returns>
        public abstract bool yy_symtab_insensitive_kws ();
        /// <summary>
        /// Set if this symbol table should treat keywords as case-insensitive.
        /// </summary>
        /// <param name="yy_new_value"> 
        /// true to treat keywords as case-insensitive; otherwise, false
        /// </param>
        /// <returns> the state of the insenstive keywords flag </returns>
        public abstract bool yy_symtab_insensitive_kws (bool yy_new_value);
        /// <summary>
        /// Adds a keyword to the symbol table.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_tkn_type">   the keyword type to be added
        /// </param>
        /// <param name="yy_case_sensitive">
        /// true if the symbol is case-sensitive; otherwise, false
        /// </param>
        /// <returns> the added symbol </returns>
        public abstract yy_sym_ptr yy_symtab_install_kw (string yy_text_ptr, int yy_len,
            int yy_tkn_type, bool yy_case_sensitive);
        /// <summary>
        /// Adds a keyword to the symbol table.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_tkn_type">   the keyword type to be added </param>
        /// <param name="yy_case_sensitive">
        /// true if the symbol is case-sensitive; otherwise, false
        /// </param>
        /// <param name="yy_type">   the keyword type to be added
        /// </param>
        /// <returns> the added symbol </returns>
        public abstract yy_sym_ptr yy_symtab_install_kw (string yy_text_ptr, int yy_len,
            int yy_tkn_type, bool yy_case_sensitive, int yy_type);
        /// <summary>
        /// Looks-up text and returns the associated symbol.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_type">   the type of symbol being searched for </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// a new symbol is returned
        /// </returns>
        public abstract yy_sym_ptr yy_symtab_lookup (string yy_text_ptr, int yy_len,
            int yy_type);
        /// <summary>
        /// Looks-up keyword text and returns the associated symbol.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_type">   the type of symbol being searched for
        /// </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// a new symbol is returned
        /// </returns>
        public abstract yy_sym_ptr yy_symtab_lookup_kw (string yy_text_ptr, int yy_len,
            int yy_type);
        /// <summary>
        /// Looks-up text and returns the associated symbol.  However, same
        /// as <see cref="yy_symtab_lookup " />, but if none exists, a new symbol
        /// is not created.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_type">   the type of symbol being searched for
        /// </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// null is returned
        /// </returns>
        public abstract yy_sym_ptr yy_symtab_lookup_only (string yy_text_ptr, int yy_len,
            int yy_type);
        /// <summary>
        /// Looks-up keyword text and returns the associated symbol.  However, same
        /// as <see cref="yy_symtab_lookup_kw " />, but if none exists, a new
        /// symbol is not created.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_type">   the type of symbol being searched for
        /// </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// null is returned
        /// </returns>
        public abstract yy_sym_ptr yy_symtab_lookup_only_kw (string yy_text_ptr, int yy_len,
            int yy_type);
        /// <summary>
        /// Deletes the specified symbol from this symbol table.
        /// </summary>
        /// <param name="yy_this_sym">   the symbol 
        /// </param>
        /// <returns> 
        /// true if successful; otherwise, false if the symbol could not be found
        /// in the symbol table
        /// </returns>
        public abstract bool yy_symtab_remove_sym (yy_sym_ptr yy_this_sym);
        #endregion
    }
}
