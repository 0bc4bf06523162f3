using System;
using System.CodeDom.Compiler;

namespace yy_lol
{
    /// <summary>
    /// Implements a default symbol table.  The hash table has 8K entries.
    /// </summary>
    /// <seealso cref="yy_symtab_dflt_ptr" />
    /// <seealso cref="yy_symtab_ptr" />
    /// <seealso cref="Enum_hash_max_ix " />
    /// <seealso cref="yy_sym_dflt_obj" />
    /// <seealso cref="yy_symtab_obj" />
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_symtab_dflt_obj :
        yy_symtab_obj,
        yy_symtab_dflt_ptr
    {
        #region Enumerations

        /// <summary>
        /// Constants for the hash table size.
        /// </summary>
        /// <seealso cref="yy_symtab_dflt_obj" />
        protected enum yy_hash_max_ix_enum
        {
            /// <summary>
            /// the hash table size
            /// </summary>           
            yy_hash_max_ix_ = 8 * 1024 - 1
        }
        #endregion

        #region Attributes

        /// <summary>
        /// Determines if this symbol table is case-insensitive regarding keywords.
        /// </summary>		
        protected bool yy_symtab_has_insensitive_kws;

        /// <summary>
        /// the symbol hash table
        /// </summary>
        protected yy_sym_dflt_obj[] yy_hash_tbl;
        #endregion

        #region Operations

        /// <summary>
        /// Constructs a new symbol table.
        /// </summary>
        public yy_symtab_dflt_obj()
        {
            int yy_hash_ix;
            yy_symtab_has_insensitive_kws = false;
            yy_hash_tbl = new yy_sym_dflt_obj[(int)yy_hash_max_ix_enum.yy_hash_max_ix_];
            for (yy_hash_ix = 0;
                    yy_hash_ix < (int)yy_hash_max_ix_enum.yy_hash_max_ix_;
                    yy_hash_ix++)
            {
                yy_hash_tbl[yy_hash_ix] = null;
            }
        }
        
        /// <summary>
        /// Dumps the symbols in this symbol table.
        /// </summary>
        /// <param name="yy_this_err_obj">   the error-message device 
        /// </param>
        /// <param name="yy_dmp_title">  the dump title </param>
        public override void yy_symtab_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
        {
            int yy_hash_ix;
            yy_this_err_obj.yy_err_atomic_start();
            if (yy_dmp_title != null)
            {
                yy_this_err_obj.yy_err_printf("TITLE: %s\n", yy_dmp_title);
            }
            yy_this_err_obj.yy_err_puts(" dump of all symbols in symbol table\n");
            for (yy_hash_ix = 0;
                    yy_hash_ix < (int)yy_hash_max_ix_enum.yy_hash_max_ix_;
                    yy_hash_ix++)
            {
                yy_sym_dflt_obj yy_sym_ptr;
                for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix] ;
                        yy_sym_ptr != null;
                        yy_sym_ptr = yy_sym_ptr.yy_sym_next())
                {
                    yy_sym_ptr.yy_sym_dmp(yy_this_err_obj, null);
                }
            }
            yy_this_err_obj.yy_err_puts("dump completed.\n");
            yy_this_err_obj.yy_err_atomic_end();
        }
        
        /// <summary>
        /// Determines if this symbol table is treating keywords
        /// as case-insensitive.
        /// </summary>
        /// <returns> 
        /// true if keywords are case-insensitive; otherwise, false
        /// </returns>
        public override bool yy_symtab_insensitive_kws()
        {
            return(yy_symtab_has_insensitive_kws);
        }
        
        /// <summary>
        /// Set if this symbol table should treat keywords as case-insensitive.
        /// </summary>
        /// <param name="yy_new_value"> 
        /// true to treat keywords as case-insensitive; otherwise, false
        /// </param>
        /// <returns> the state of the insensitive keywords flag </returns>
        public override bool yy_symtab_insensitive_kws(bool yy_new_value)
        {
            return(yy_symtab_has_insensitive_kws = yy_new_value);
        }
        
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
        public override yy_sym_ptr yy_symtab_install_kw(string yy_text_ptr, int yy_len,
            int yy_tkn_type, bool yy_case_sensitive)
        {
            yy_sym_dflt_obj yy_sym_ptr;
            int yy_hash_ix;
            string lower_text_ptr = yy_text_ptr;
            if (lower_text_ptr == null)
            {
                yy_err.yy_err_report(yy_const.yy_err_num_no_memory_
                );
                return(null);
            }
            if (yy_symtab_has_insensitive_kws)
            {
                lower_text_ptr = yy_text_ptr.ToLowerInvariant();
                yy_hash_ix = yy_hash_str(lower_text_ptr, yy_len);
            }
            else
            {
                yy_hash_ix = yy_hash_str(yy_text_ptr, yy_len);
            }
            for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix];
                    yy_sym_ptr != null;
                    yy_sym_ptr = yy_sym_ptr.yy_sym_next())
            {
                if (yy_len == yy_sym_ptr.yy_sym_len() &&
                        yy_text_ptr == yy_sym_ptr.yy_sym_str())
                {
                    if (yy_sym_ptr.yy_sym_tkn_type() != yy_tkn_type)
                    {
                        // This error is being routed to the error catching routine
                        // the transferred insensitive keyword depends on the variant
                        yy_err.yy_err_report(yy_const.yy_err_num_kw_cfl_
                            , yy_text_ptr);
                    }
                    lower_text_ptr = null;
                    return(yy_sym_ptr);
                }
            }
            lower_text_ptr = yy_text_ptr;
            return(yy_hash_tbl[yy_hash_ix] = yy_new_sym_obj(
                                                 yy_hash_tbl[yy_hash_ix],
                                                 lower_text_ptr,
                                                 yy_len,
                                                 yy_tkn_type,
                                                 (int) yy_sym_dflt_obj.yy_sym_type_enum
                                                     .yy_sym_type_init_,
                                                 yy_case_sensitive ? 0x0 : (int) yy_sym_dflt_obj.yy_sym_flags_enum
                                                     .yy_sym_case_insensitive_));
        }
        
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
        /// <param name="yy_type">   the keyword type to be added
        /// </param>
        /// <returns> the added symbol </returns>
        public override yy_sym_ptr yy_symtab_install_kw(string yy_text_ptr, int yy_len,
            int yy_tkn_type, bool yy_case_sensitive, int yy_type)
        {
            yy_sym_dflt_obj yy_sym_ptr;
            int yy_hash_ix;
            string lower_text_ptr = yy_text_ptr;

            if (yy_symtab_has_insensitive_kws)
            {
                lower_text_ptr = yy_text_ptr.ToLowerInvariant();
                yy_hash_ix = yy_hash_str(lower_text_ptr, yy_len);
            }
            else
            {
                yy_hash_ix = yy_hash_str(yy_text_ptr, yy_len);
            }
            for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix];
                    yy_sym_ptr != null;
                    yy_sym_ptr = yy_sym_ptr.yy_sym_next())
            {
                if (yy_len == yy_sym_ptr.yy_sym_len() &&
                        yy_text_ptr == yy_sym_ptr.yy_sym_str())
                {
                    if (yy_sym_ptr.yy_sym_tkn_type() != yy_tkn_type)
                    {
                        // This error is being routed to the error catching routine
                        // the transferred insensitive keyword depends on the variant
                        yy_err.yy_err_report(yy_const.yy_err_num_kw_cfl_
                            , yy_text_ptr);
                    }
                    lower_text_ptr = null;
                    return(yy_sym_ptr);
                }
            }
            lower_text_ptr = yy_text_ptr;
            return(yy_hash_tbl[yy_hash_ix] = yy_new_sym_obj(
                                                 yy_hash_tbl[yy_hash_ix],
                                                 lower_text_ptr,
                                                 yy_len,
                                                 yy_tkn_type,
                                                 yy_type,
                                                 yy_case_sensitive ? 0x0 : (int) yy_sym_dflt_obj.yy_sym_flags_enum
                                                     .yy_sym_case_insensitive_));
        }
        
        /// <summary>
        /// Looks-up text and returns the associated symbol.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_tkn_type">   the type of symbol being searched for
        /// </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// a new symbol is returned
        /// </returns>
        public override yy_sym_ptr yy_symtab_lookup(string yy_text_ptr, int yy_len,
            int yy_tkn_type)
        {
            yy_sym_dflt_obj yy_sym_ptr;
            // Symbols are case sensitive
            int yy_hash_ix = yy_hash_str(yy_text_ptr, yy_len);
            for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix];
                    yy_sym_ptr != null;
                    yy_sym_ptr = yy_sym_ptr.yy_sym_next())
            {
                if (yy_len == yy_sym_ptr.yy_sym_len() &&
                        yy_text_ptr == yy_sym_ptr.yy_sym_str())
                {
                    if (yy_sym_ptr.yy_sym_tkn_type() ==
                            (int) yy_sym_dflt_obj.yy_sym_tkn_type_enum
                                .yy_sym_tkn_type_init_)
                    {
                        yy_sym_ptr.yy_sym_tkn_type(yy_tkn_type);
                    }
                    return(yy_sym_ptr);
                }
            }
            string lower_text_ptr =  yy_text_ptr;
            return(yy_hash_tbl[yy_hash_ix] = yy_new_sym_obj(
                                                 yy_hash_tbl[yy_hash_ix],
                                                 lower_text_ptr,
                                                 yy_len,
                                                 yy_tkn_type,
                                                 (int) yy_sym_dflt_obj.yy_sym_type_enum
                                                     .yy_sym_type_init_,
                                                 0x0));
        }
        
        /// <summary>
        /// Looks-up keyword text and returns the associated symbol.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_tkn_type">   the type of symbol being searched for
        /// </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// a new symbol is returned
        /// </returns>
        public override yy_sym_ptr yy_symtab_lookup_kw(string yy_text_ptr, int yy_len,
            int yy_tkn_type)
        {
            yy_sym_dflt_obj yy_sym_ptr;
            string lower_text_ptr;
            int yy_hash_ix;
            int yy_new_tkn_type = 0;
            int yy_new_type = 0;
            int yy_new_flags = 0;
            if (yy_symtab_has_insensitive_kws)
            {
                // insensitive symbols...
                lower_text_ptr = yy_text_ptr.ToLowerInvariant();
            }
            else
            {
                // case sensitive symbols...
                lower_text_ptr = yy_text_ptr;
            }
            yy_hash_ix = yy_hash_str(lower_text_ptr, yy_len);
            yy_new_tkn_type = yy_tkn_type;
            for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix];
                    yy_sym_ptr != null;
                    yy_sym_ptr = yy_sym_ptr.yy_sym_next())
            {
                // found insensitive symbol with exactly the same name and token type
                if (yy_len == yy_sym_ptr.yy_sym_len() &&
                        yy_text_ptr == yy_sym_ptr.yy_sym_str())
                {
                    if (yy_sym_ptr.yy_sym_tkn_type() ==
                            (int) yy_sym_dflt_obj.yy_sym_tkn_type_enum
                                .yy_sym_tkn_type_init_)
                    {
                        yy_sym_ptr.yy_sym_tkn_type(yy_tkn_type);
                    }
                    lower_text_ptr = null;
                    return(yy_sym_ptr);
                }
                if (yy_symtab_has_insensitive_kws && (yy_tkn_type == yy_new_tkn_type) &&
                        ((yy_sym_ptr.yy_sym_flags() &
                        (int) yy_sym_dflt_obj.yy_sym_flags_enum.yy_sym_case_insensitive_
                         ) != 0x0) && (yy_sym_ptr.yy_sym_tkn_type() !=
                                       (int) yy_sym_dflt_obj.yy_sym_tkn_type_enum
                                           .yy_sym_tkn_type_init_) && (yy_sym_ptr
                                                                           .yy_sym_tkn_type()
                                                                       != yy_tkn_type) &&
                        (yy_len == yy_sym_ptr.yy_sym_len()) && (lower_text_ptr == yy_sym_ptr.yy_sym_str()))
                {
                    yy_new_tkn_type = yy_sym_ptr.yy_sym_tkn_type();
                    yy_new_type = yy_sym_ptr.yy_sym_type();
                    yy_new_flags = yy_sym_ptr.yy_sym_flags();
                }
            } // for
            // no strict token type match, insert a new symbol with matching token type
            lower_text_ptr = yy_text_ptr;
            return(yy_hash_tbl[yy_hash_ix] = yy_new_sym_obj(
                                                 yy_hash_tbl[yy_hash_ix],
                                                 lower_text_ptr,
                                                 yy_len,
                                                 yy_new_tkn_type,
                                                 yy_new_type,
                                                 yy_new_flags));
        }
        
        /// <summary>
        /// Looks-up text and returns the associated symbol.  However, same
        /// as <see cref="yy_symtab_o.yy_symtab_lookup   " />, but if none exists,
        /// a new symbol is not created.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_tkn_type">   the type of symbol being searched for
        /// </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// null is returned
        /// </returns>
        public override yy_sym_ptr yy_symtab_lookup_only(string yy_text_ptr, int yy_len,
            int yy_tkn_type)
        {
            yy_sym_dflt_obj yy_sym_ptr;
            // Symbols are case sensitive
            int yy_hash_ix = yy_hash_str(yy_text_ptr, yy_len);
            
            for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix];
                    yy_sym_ptr != null;
                    yy_sym_ptr = yy_sym_ptr.yy_sym_next())
            {
                if (yy_len == yy_sym_ptr.yy_sym_len() &&
                        yy_text_ptr == yy_sym_ptr.yy_sym_str())
                {
                    if (yy_sym_ptr.yy_sym_tkn_type() ==
                            (int) yy_sym_dflt_obj.yy_sym_tkn_type_enum
                                .yy_sym_tkn_type_init_)
                    {
                        yy_sym_ptr.yy_sym_tkn_type(yy_tkn_type);
                    }
                    return(yy_sym_ptr);
                }
            }
            return(null);
        }
        
        /// <summary>
        /// Looks-up keyword text and returns the associated symbol.  However, same
        /// as <see cref="yy_symtab_dflt_obj.yy_symtab_lookup_kw" />, but if none exists,
        /// a new symbol is not created.
        /// </summary>
        /// <param name="yy_text_ptr">   the text </param>
        /// <param name="yy_len">        the text length </param>
        /// <param name="yy_tkn_type">   the type of symbol being searched for
        /// </param>
        /// <returns> 
        /// the associated symbol; if the symbol could not be found,
        /// null is returned
        /// </returns>
        public override yy_sym_ptr yy_symtab_lookup_only_kw(string yy_text_ptr, int yy_len,
            int yy_tkn_type)
        {
            yy_sym_dflt_obj   yy_sym_ptr;
            yy_sym_dflt_obj   yy_sym_insens = null;
            string lower_text_ptr;
            int             yy_hash_ix;
            
            if (yy_symtab_has_insensitive_kws)
            {   // insensitive symbols...
                lower_text_ptr = yy_text_ptr.ToLowerInvariant();
            }
            else
            {   // case sensitive symbols...
                lower_text_ptr = yy_text_ptr;
            }
            yy_hash_ix = yy_hash_str(lower_text_ptr, yy_len);
            for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix];
                    yy_sym_ptr != null;
                    yy_sym_ptr = yy_sym_ptr.yy_sym_next())
            {
                // found insensitive symbol with exactly the same name and token type
                if (yy_len == yy_sym_ptr.yy_sym_len() &&
                        yy_text_ptr == yy_sym_ptr.yy_sym_str())
                {
                    if (yy_sym_ptr.yy_sym_tkn_type() ==
                            (int) yy_sym_dflt_obj.yy_sym_tkn_type_enum
                                .yy_sym_tkn_type_init_)
                    {
                        yy_sym_ptr.yy_sym_tkn_type(yy_tkn_type);
                    }
                    lower_text_ptr = null;
                    return(yy_sym_ptr);
                }
                if (yy_symtab_has_insensitive_kws &&
                        ((yy_sym_ptr.yy_sym_flags() &
                        (int) yy_sym_dflt_obj.yy_sym_flags_enum.yy_sym_case_insensitive_
                         ) != 0x0) && (yy_sym_ptr.yy_sym_tkn_type() !=
                                       (int) yy_sym_dflt_obj.yy_sym_tkn_type_enum
                                           .yy_sym_tkn_type_init_) && (yy_sym_ptr
                                                                           .yy_sym_tkn_type()
                                                                       != yy_tkn_type) &&
                        (yy_len == yy_sym_ptr.yy_sym_len()) && (lower_text_ptr == yy_sym_ptr.yy_sym_str()))
                {
                    yy_sym_insens = yy_sym_ptr;
                }
            }
            lower_text_ptr = null;
            return(yy_sym_insens);
        }
        
        /// <summary>
        /// Deletes the specified symbol from this symbol table.
        /// </summary>
        /// <param name="yy_this_sym">   the symbol 
        /// </param>
        /// <returns> 
        /// true if successful; otherwise, false if the symbol could not be found
        /// in the symbol table
        /// </returns>
        public override bool yy_symtab_remove_sym(yy_sym_ptr yy_this_sym)
        {
            yy_sym_dflt_obj yy_sym_ptr, yy_last_ptr;
            int yy_hash_ix;

            if (yy_this_sym == null)
            {
                return(false);
            }
            if (!yy_symtab_has_insensitive_kws)
            {
                yy_hash_ix = yy_hash_str(yy_this_sym.yy_sym_str(), yy_this_sym.
                                         yy_sym_len());
            }
            else
            {
                string yy_symtab_insensitive_str =  yy_this_sym.yy_sym_str().ToLowerInvariant();
                yy_hash_ix = yy_hash_str(yy_symtab_insensitive_str, yy_this_sym.yy_sym_len());
            }
            yy_last_ptr = null;
            for (yy_sym_ptr = yy_hash_tbl[yy_hash_ix];
                    yy_sym_ptr != null;
                    yy_sym_ptr = yy_sym_ptr.yy_sym_next())
            {
                if (yy_sym_ptr == yy_this_sym)
                {
                    break;
                }
                yy_last_ptr = yy_sym_ptr;
            }
            if (yy_sym_ptr != yy_this_sym)
            {
                yy_this_sym = null;
                return(false);
            }
            if (yy_last_ptr == null)
            {
                yy_hash_tbl[yy_hash_ix] = yy_sym_ptr.yy_sym_next();
            }
            else
            {
                yy_last_ptr.yy_sym_next(yy_sym_ptr.yy_sym_next());
            }
            yy_this_sym = null;
            return(true);
        }
        
        /// <summary>
        /// Methods that creates a new symbol.
        /// </summary>
        /// <param name="yy_new_next_ptr">   the next symbol 
        /// </param>
        /// <param name="yy_new_str_ptr">    the symbol name 
        /// </param>
        /// <param name="yy_new_len">    the symbol name length 
        /// </param>
        /// <param name="yy_new_tkn_type">   the symbol token type 
        /// </param>
        /// <param name="yy_new_type">   the symbol type 
        /// </param>
        /// <param name="yy_new_flags">  the symbol flags
        /// </param>
        /// <returns> the new symbol </returns>
        protected virtual yy_sym_dflt_obj yy_new_sym_obj(yy_sym_dflt_obj yy_new_next_ptr,
            string yy_new_str_ptr, int yy_new_len, int yy_new_tkn_type, int yy_new_type,
            int yy_new_flags)
        {
            yy_sym_dflt_obj yy_sym_ptr = new yy_sym_dflt_obj(
                yy_new_next_ptr,
                yy_new_str_ptr,
                yy_new_len,
                yy_new_tkn_type,
                yy_new_type,
                yy_new_flags);
            if (yy_sym_ptr == null)
            {
                yy_err.yy_err_report(yy_const.yy_err_num_no_memory_);
            }
            return(yy_sym_ptr);
        }
        
        /// <summary>
        /// Hashes a symbol text.
        /// </summary>
        /// <param name="yy_text_ptr">   the symbol text 
        /// </param>
        /// <param name="yy_len">    the symbol name length 
        /// </param>
        /// <returns>
        /// the hash index
        /// </returns>
        protected virtual int yy_hash_str(string yy_text_ptr, int yy_len)
        {
            int yy_hash_ix;
            int yy_char_ix;

            if (yy_len == 0)
            {
                return(0);
            }
            yy_hash_ix = yy_text_ptr[0];
            for (yy_char_ix = 1; yy_char_ix < yy_len; yy_char_ix++)
            {
                yy_hash_ix = (yy_hash_ix << 1) + yy_text_ptr[yy_char_ix];
            }

            if (yy_hash_ix < 0)
            {
                yy_hash_ix = -yy_hash_ix;
            }

            yy_hash_ix = yy_hash_ix %
                         (int) yy_hash_max_ix_enum.yy_hash_max_ix_;
            return(yy_hash_ix);
        }

        #endregion
    }
}
