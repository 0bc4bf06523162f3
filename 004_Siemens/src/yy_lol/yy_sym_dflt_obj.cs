using System.CodeDom.Compiler;

namespace yy_lol
{
    /// <summary>
    /// Defines a derived symbol which can be stored in
    /// a linked list.
    /// </summary>
    /// <seealso cref="yy_sym_dflt_ptr " />
    /// <seealso cref="yy_sym_ptr" />
    /// <seealso cref="yy_symtab_dflt_obj"/>
    /// <seealso cref="yy_sym_obj" />
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_sym_dflt_obj :
        yy_sym_obj,
        yy_sym_dflt_ptr
    {
        #region Enumerations

        /// <summary>
        /// Constants for the initial symbol type.
        /// </summary>
        /// <seealso cref="yy_sym_dflt_obj" />
        public enum yy_sym_type_enum
        {
            /// <summary>
            /// the initial symbol type
            /// </summary>
            yy_sym_type_init_ = 0
        }

        /// <summary>
        /// Constants for the initial token type.
        /// </summary>
        /// <seealso cref="yy_sym_dflt_obj" />
        public enum yy_sym_tkn_type_enum
        {
            /// <summary>
            /// the initial token type
            /// </summary>
            yy_sym_tkn_type_init_ = 0
        }
        
        /// <summary>
        /// Constants for case-insensitive.
        /// </summary>
        /// <seealso cref="yy_sym_dflt_obj" />
        public enum yy_sym_flags_enum
        {
            /// <summary>
            /// the case-insensitive constant
            /// </summary>         
            yy_sym_case_insensitive_ = 0x1
        }
        #endregion

        #region Attributes

        /// <summary>
        /// the next symbol in the linked list
        /// </summary>
        protected yy_sym_dflt_obj yy_next_ptr;

        /// <summary>
        /// the symbol text </summary>
        protected string yy_str_ptr;

        /// <summary>
        /// the symbol text length </summary>
        protected int    yy_len;

        /// <summary>
        /// the symbol token type </summary>
        protected int    yy_tkn_type;

        /// <summary>
        /// the symbol type </summary>
        protected int    yy_type;

        /// <summary>
        /// the symbol flags </summary>
        protected int    yy_flags;
        #endregion

        #region Operations

        /// <summary>
        /// Constructs a new default symbol.
        /// </summary>
        public yy_sym_dflt_obj()
        {
            yy_next_ptr = null;
            yy_str_ptr = null;
            yy_len = 0;
            yy_tkn_type = 0;
            yy_type = 0;
            yy_flags = 0;
        }

        /// <summary>
        /// Constructs a new default symbol.
        /// </summary>
        public yy_sym_dflt_obj(yy_sym_dflt_obj yy_new_next_ptr, string yy_new_str_ptr,
            int yy_new_len, int yy_new_tkn_type, int yy_new_type, int yy_new_flags)
        {
            yy_next_ptr = yy_new_next_ptr;
            yy_str_ptr = yy_new_str_ptr;
            yy_len = yy_new_len;
            yy_tkn_type = yy_new_tkn_type;
            yy_type = yy_new_type;
            yy_flags = yy_new_flags;
        }

        /// <summary>
        /// Dumps the symbol to the specified error message device.
        /// </summary>
        /// <param name="yy_this_err_obj">   the error message device 
        /// </param>
        /// <param name="yy_dmp_title">   the dump title </param>
        public override void yy_sym_dmp(yy_err_ptr yy_this_err_obj, string yy_dmp_title)
        {
            yy_this_err_obj.yy_err_atomic_start();
            if (yy_dmp_title != null)
            {
                yy_this_err_obj.yy_err_printf("TITLE: %s\n", yy_dmp_title);
            }
            yy_this_err_obj.yy_err_puts(" symbol name ");
            for (int index = 0; index < yy_len; index++)
            {
                if (yy_sym_str()[index] == '\n')
                {
                    yy_this_err_obj.yy_err_puts("\\n");
                }
                else
                {
                    yy_this_err_obj.yy_err_printf("%c", yy_sym_str()[index]);
                }
            }
            yy_this_err_obj.yy_err_printf("\n\ttoken type %d\n", yy_tkn_type);
            yy_this_err_obj.yy_err_printf("\ttype %d\n", yy_type);
            yy_this_err_obj.yy_err_printf("\tflags %d\n\n", yy_flags);
            yy_this_err_obj.yy_err_atomic_end();
        }
        
        /// <summary>
        /// Gets the symbol flags.
        /// </summary>
        /// <returns> the flags </returns>
        public override int yy_sym_flags()
        {
            return(yy_flags);
        }
        
        /// <summary>
        /// Sets the symbol flags.
        /// </summary>
        /// <param name="yy_new_flags"> the new flag
        /// </param>
        /// <returns> the new flag </returns>
        public override int yy_sym_flags(int yy_new_flags)
        {
            return(yy_flags = yy_new_flags);
        }
        
        /// <summary>
        /// Gets the symbol text length.
        /// </summary>
        /// <returns> the text length </returns>
        public override int yy_sym_len()
        {
            return(yy_len);
        }
        
        /// <summary>
        /// Sets the symbol text length.
        /// </summary>
        /// <param name="yy_new_len"> the new text length
        /// </param>
        /// <returns> the new text length </returns>
        public override int yy_sym_len(int yy_new_len)
        {
            return(yy_len = yy_new_len);
        }
        
        /// <summary>
        /// Gets the next symbol in the symbol list.
        /// </summary>
        /// <returns> the next symbol </returns>
        public virtual yy_sym_dflt_obj yy_sym_next()
        {
            return(yy_next_ptr);
        }
        
        /// <summary>
        /// Sets the next symbol in the symbol list.
        /// </summary>
        /// <param name="yy_new_next_ptr"> the new next symbol
        /// </param>
        /// <returns> the new next symbol </returns>
        public virtual yy_sym_ptr yy_sym_next(yy_sym_dflt_obj yy_new_next_ptr)
        {
            return(yy_next_ptr = yy_new_next_ptr);
        }
        
        /// <summary>
        /// Gets the symbol text.
        /// </summary>
        /// <returns> the text </returns>
        public override string yy_sym_str()
        {
            return(yy_str_ptr);
        }
        
        /// <summary>
        /// Sets the symbol text.
        /// </summary>
        /// <param name="yy_new_str_ptr">  the new text
        /// </param>
        /// <returns> the new text </returns>
        public override string yy_sym_str(string yy_new_str_ptr)
        {
            return(yy_str_ptr = yy_new_str_ptr);
        }
        
        /// <summary>
        /// Gets the symbol token type.
        /// </summary>
        /// <returns> the token type </returns>
        public override int yy_sym_tkn_type()
        {
            return(yy_tkn_type);
        }
        
        /// <summary>
        /// Sets the symbol token type.
        /// </summary>
        /// <param name="yy_new_tkn_type"> the new token type
        /// </param>
        /// <returns> the new token type </returns>
        public override int yy_sym_tkn_type(int yy_new_tkn_type)
        {
            return(yy_tkn_type = yy_new_tkn_type);
        }
        
        /// <summary>
        /// Gets the symbol type.
        /// </summary>
        /// <returns> the symbol type </returns>
        public override int yy_sym_type()
        {
            return(yy_type);
        }
        
        /// <summary>
        /// Sets the symbol type.
        /// </summary>
        /// <param name="yy_new_type"> the new symbol type
        /// </param>
        /// <returns> the new symbol type </returns>
        public override int yy_sym_type(int yy_new_type)
        {
            return(yy_type = yy_new_type);
        }

        #endregion
    }
}
