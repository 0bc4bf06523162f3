using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;

namespace yy_lol
{
    /// <summary>
    /// Implements a union of various elements.
    /// </summary>
    /// <seealso cref="yy_const " />
    public class yy_ref_obj :
        yy_const,
        ICloneable
    {
        #region Attributes
    
        /// <summary>
        /// the metadata type
        /// </summary>	
        public int yy_this_type;
        
        /// <summary>
        /// the int data member
        /// </summary>
        public int yy_this_int;
        
        /// <summary>
        /// the pointer data member
        /// </summary>
        public object yy_this_ptr;
        
        public ulong as_ulint;
        public ushort as_uword;        
        public Int16 as_int16;
        public String as_string;
        public Int32 LineNumber;
        public OperandScope as_Scope;
        public Boolean as_ContainsUnderline;        
        public TypeClass as_DataType;                
        public Single as_float;
        public Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format format;
        public Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags formatFlags;
        public IInitInfo as_init_ptr;
        public ParserDeclaration as_decl_ptr;
        public int as_BlankDelta;
        #endregion  // Attributes
    
        #region Operations
        /// <summary>
        /// Shallow copy through the copy constructor: the referenced objects held in yy_this_ptr,
        /// as_init_ptr and as_decl_ptr are shared with the source, not duplicated.
        /// </summary>
        public Object Clone()
        {
            return new yy_ref_obj(this);
        }
        
        
        /// <summary>
        /// Creates the metadata with undefined data.
        /// </summary>
		public yy_ref_obj():base()
		{
		    // -3 marks a value record whose type has not been set; the typed constructors
		    // overwrite it.
		    yy_this_type = -3;
		    yy_this_int  = 0;
 		    yy_this_ptr  = null;		            
            LineNumber   = 0;
            as_ulint     = 0;
            as_uword     = 0;
			as_int16     = (Int16)0;
			as_float     = (Single)0.0f;
			// Starts as an empty string rather than null, so readers of as_string never need a
			// null check on a fresh record.
			as_string    = ""; // initialize with empty string, so we can ALWAYS return a value
			as_Scope     = 0;
			as_ContainsUnderline 
			             = false;
			as_DataType  = 0;
            as_init_ptr  = null;
            as_decl_ptr  = null;
            as_BlankDelta= 0;
			format       = 0;
			formatFlags  = 0;
		    // Stores null again after yy_this_ptr was already set to null; every other constructor
		    // chains here and then assigns its own pointer afterwards.
		    yy_ptr(null);
		}     
        
        /// <summary>
        /// Constructs the metadata with an integer value.
        /// </summary>
        /// <param name="yy_new_int"> the integer value
        /// </param>
        public yy_ref_obj(int yy_new_int) : this() 
        {
            // Only the integer changes; the type stays -3 from the default constructor.
            yy_this_int = yy_new_int;
        }
        
        /// <summary>
        /// Constructs the metadata with the specified type and
        /// an integer value.
        /// </summary>
        /// <param name="yy_new_type"> the metadata type </param>
        /// <param name="yy_new_int">  the integer value </param>
        public yy_ref_obj(int yy_new_type, int yy_new_int) : this()
        {
            yy_this_type = yy_new_type;
            yy_this_int = yy_new_int;
        }
              
        /// <summary>
        /// Constructs the metadata with the specified object pointer
        /// as the value.
        /// </summary>
        /// <param name="yy_new_ptr"> the object pointer </param>
        public yy_ref_obj(object yy_new_ptr) : this() 
        {
            // The type stays -3, so a caller that checks the type must set it separately.
            yy_this_ptr = yy_new_ptr;
        }
        
        /// <summary>
        /// Constructs the metadata with the specified type and the
        /// specified object as the value.
        /// </summary>
        /// <param name="yy_new_type"> the metadata type </param>
        /// <param name="yy_new_ptr"> the object pointer </param>
        public yy_ref_obj(int yy_new_type, object yy_new_ptr) : this()
        {
            yy_this_type = yy_new_type;
            yy_this_ptr = yy_new_ptr;
        }
              
        /// <summary>
        /// Constructs the metadata with the specified abstract syntax tree node
        /// pointer as the value.
        /// </summary>
        /// <param name="yy_new_ptr"> the node pointer </param>
        public yy_ref_obj(yy_ast_ptr yy_new_ptr) : this() 
        {
            // Stored as a plain object in yy_this_ptr, so callers must cast back to the node
            // interface when reading it.
            yy_this_ptr = yy_new_ptr;
        }
        
        /// <summary>
        /// Constructs the metadata with the specified type and the
        /// specified abstract syntax tree node as the value.
        /// </summary>
        /// <param name="yy_new_type"> the metadata type </param>
        /// <param name="yy_new_ptr"> the node pointer </param>
        public yy_ref_obj(int yy_new_type, yy_ast_ptr yy_new_ptr) : this()
        {
            yy_this_type = yy_new_type;
            yy_this_ptr = yy_new_ptr;
        }
              
        /// <summary>
        /// Constructs the metadata with the specified symbol node
        /// pointer as the value.
        /// </summary>
        /// <param name="yy_new_ptr"> the node pointer </param>
        public yy_ref_obj(yy_sym_ptr yy_new_ptr) : this() 
        {
            // Shares the yy_this_ptr slot with node and object pointers; only one of them can be
            // held at a time.
            yy_this_ptr = yy_new_ptr;
        }
    
        /// <summary>
        /// Constructs the metadata with the specified type and the
        /// specified symbol node as the value.
        /// </summary>
        /// <param name="yy_new_type"> the metadata type </param>
        /// <param name="yy_new_ptr"> the node pointer </param>
        public yy_ref_obj(int yy_new_type, yy_sym_ptr yy_new_ptr) : this()
        {
            yy_this_type = yy_new_type;
            yy_this_ptr = yy_new_ptr;
        }
        
        /// <summary>
        /// Constructs a new metadata object initialized to the
        /// specified metadata.
        /// </summary>
        /// <param name="yy_old_ref"> the old metadata </param>
        public yy_ref_obj(yy_ref_obj yy_old_ref) : this() 
        {
            yy_assign(yy_old_ref);
        }

        /// <summary>
        /// Assigns the specified metadata to this object, field by field (the copy constructor uses it
        /// too), so that every holder of this object sees the new value.
        /// </summary>
        /// <param name="yy_old_ref"> the old metadata </param>
        public void yy_assign(yy_ref_obj yy_old_ref)
        {
            // Every field must be listed here; a field added to the class but left out of this
            // list keeps its default in copies made by Clone.
            yy_this_type = yy_old_ref.yy_this_type;
            yy_this_int  = yy_old_ref.yy_this_int ;
            yy_this_ptr  = yy_old_ref.yy_this_ptr ;
            LineNumber   = yy_old_ref.LineNumber  ;
            as_ulint     = yy_old_ref.as_ulint    ;
            as_uword     = yy_old_ref.as_uword    ;
            as_int16     = yy_old_ref.as_int16    ;
            as_float     = yy_old_ref.as_float    ;
            format       = yy_old_ref.format      ;
            formatFlags  = yy_old_ref.formatFlags ;
            as_string    = yy_old_ref.as_string   ;
            as_Scope     = yy_old_ref.as_Scope    ;
            as_ContainsUnderline = yy_old_ref.as_ContainsUnderline;
            as_DataType  = yy_old_ref.as_DataType ;
            as_init_ptr  = yy_old_ref.as_init_ptr ;
            as_decl_ptr  = yy_old_ref.as_decl_ptr ;
            as_BlankDelta= yy_old_ref.as_BlankDelta;
        }
        
        /// <summary>
        /// Gets the metadata type.
        /// </summary>
        /// <returns> the metadata type </returns>
        public int yy_type()
        {
            return(yy_this_type);
        }
        
        /// <summary>
        /// Sets the metadata type.
        /// </summary>
        /// <param name="yy_new_type">  the new metadata type </param>
        /// <returns> the new metadata type </returns>
        public int yy_type(int yy_new_type)
        {
            yy_this_type = yy_new_type;
            return(yy_this_type);
        }

        /// <summary>
        /// Gets the integer value.
        /// </summary>
        /// <returns> the integer value </returns>
        public int yy_int ()
        {
             return(yy_this_int);
        }
        
        /// <summary>
        /// Sets the integer value.
        /// </summary>
        /// <param name="yy_new_int"> the new integer value </param>
        /// <returns> the new integer value </returns>
        public int yy_int (int yy_new_int)
        {
            // Returns the value just stored, so a set can be used inside an expression.
            return(yy_this_int = yy_new_int);
        }

        /// <summary>
        /// Gets the object pointer value.
        /// </summary>
        /// <returns> the object pointer value </returns>
        public object yy_ptr ()
        {
             return(yy_this_ptr);
        }
        
        /// <summary>
        /// Sets the object pointer value.
        /// </summary>
        /// <param name="yy_new_ptr"> the new object pointer value </param>
        /// <returns> the new object pointer value </returns>
        public object yy_ptr (object yy_new_ptr)
        {	
            // Returns the value just stored, so a set can be used inside an expression.
            return(yy_this_ptr = yy_new_ptr);
        }
        #endregion  // Operations
    }
}
