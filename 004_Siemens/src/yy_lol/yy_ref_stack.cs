using System.CodeDom.Compiler;

namespace yy_lol
{
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_ref_stack_obj : yy_const
    {
      protected yy_ref_factory_ptr  yy_ref_factory;
      protected yy_ref_obj[]   yy_ref_stack_area;
      protected int         yy_ref_stack_ix;
      protected int         yy_ref_stack_max;
    
      public yy_ref_stack_obj( yy_ref_factory_ptr  yy_new_ref_factory                             , int yy_new_ref_stack_max )
    { 
       this.yy_ref_factory = yy_new_ref_factory;
       this.yy_ref_stack_area = null;
       this.yy_ref_stack_ix = 0;
       this.yy_ref_stack_max = yy_new_ref_stack_max;
    }
      public yy_ref_stack_obj( yy_ref_factory_ptr  yy_new_ref_factory                             )
    { 
       this.yy_ref_factory = yy_new_ref_factory;
       this.yy_ref_stack_area = null;
       this.yy_ref_stack_ix = 0;
       this.yy_ref_stack_max = 8192;
    } 
        public virtual void yy_finish_ctor()
    {
       if( this.yy_ref_stack_max == 0 )
       {
          return;
       }

       this.yy_ref_stack_area = this.yy_ref_factory.yy_ref_factory_new_array( this.yy_ref_stack_max );
       if( this.yy_ref_stack_area == null )
       {
          yy_err.yy_err_report( yy_err_num_no_memory_ );
          return;
       }
       yy_ref_obj yy_area_entry = this.yy_ref_factory.yy_ref_factory_new_obj( (int  ) -2 );
       ((yy_ref_access_ptr)yy_ref_factory).yy_ref_factory_array_assign( yy_ref_stack_area, (int)0, yy_area_entry );

    }

      public virtual void yy_ref_stack_check_grow()
    { 
       yy_ref_stack_check_grow(( int )( this.yy_ref_stack_ix + 1 ));

    }
        public virtual void yy_ref_stack_check_grow( int    yy_new_ref_stack_top )
    {
       if( yy_new_ref_stack_top <= this.yy_ref_stack_max )
       {
          return;
       }

       this.yy_ref_stack_grow( yy_new_ref_stack_top );
    }
        public virtual bool yy_ref_stack_empty()
    { 
       return this.yy_ref_stack_ix == 0;

    }
        public virtual int yy_ref_stack_entries()
    { 
       return this.yy_ref_stack_ix;

    }
        public virtual void yy_ref_stack_grow( int    yy_new_ref_stack_top )
    {
       yy_ref_obj[]  array;
       int     updated_size;
       if(    this.yy_ref_stack_max < 1 )
       {
          updated_size = 1;
       }
       else
       {
          updated_size = this.yy_ref_stack_max;
       }

       while( updated_size < yy_new_ref_stack_top )
       {
          updated_size += updated_size;
       }

       if( this.yy_ref_stack_area == null )
       {
          this.yy_ref_stack_area = this.yy_ref_factory.yy_ref_factory_new_array( updated_size );
          if( this.yy_ref_stack_area == null )
          {
             yy_err.yy_err_report( yy_err_num_no_memory_ );
             return;
          }
          ((yy_ref_access_ptr)yy_ref_factory).yy_ref_factory_array_assign( yy_ref_stack_area, (int)0, this.yy_ref_factory.yy_ref_factory_new_obj( (int  ) -2 ) );
          this.yy_ref_stack_max = updated_size;
       }
       else
       {
          array = this.yy_ref_factory.yy_ref_factory_grow_array( updated_size, 
                                                                 this.yy_ref_stack_area, 
                                                                 this.yy_ref_stack_max, 
                                                                 this.yy_ref_stack_ix,
                                                                 0 );
          if( array == null )
          {
             yy_err.yy_err_report( yy_err_num_no_memory_ );
             return;
          }

          this.yy_ref_stack_area = array;
          this.yy_ref_stack_max = updated_size;
       }
    }
        public virtual yy_ref_obj yy_ref_stack( int     yy_ix )
    { 
       return this.yy_ref_factory.yy_ref_factory_array_deref( this.yy_ref_stack_area, yy_ix );

    }
        public virtual int yy_ref_stack_int( int     yy_ix )
    { 
       return this.yy_ref_factory.yy_ref_factory_array_deref_int( this.yy_ref_stack_area, yy_ix );

    }
        public virtual object yy_ref_stack_as_ptr( int     yy_ix )
    { 
       return  this.yy_ref_factory.yy_ref_factory_array_deref_ptr( this.yy_ref_stack_area, yy_ix );

    }
        public virtual object yy_ref_stack_as_ptr( int     yy_ix, object     yy_new_ref_stack_as_ptr )
    { 
       return  this.yy_ref_stack_area[yy_ix].yy_ptr(yy_new_ref_stack_as_ptr);

    }
        public virtual void yy_ref_stack_pop( int    yy_pop_count )
    {        
       if( yy_pop_count < this.yy_ref_stack_ix )
          this.yy_ref_stack_ix -= yy_pop_count;
       else
          this.yy_ref_stack_ix = 0;
    }
        public virtual void yy_ref_stack_pop_to( int    yy_new_ref_stack_top )
    {        
       this.yy_ref_stack_ix = yy_new_ref_stack_top;
    }
        public virtual void yy_ref_stack_push( yy_ref_obj   yy_new_value )
    {        
       yy_ref_stack_ix += 1;
       yy_ref_stack_check_grow();
       ((yy_ref_access_ptr)yy_ref_factory).yy_ref_factory_array_assign( yy_ref_stack_area, yy_ref_stack_ix, yy_new_value );
    }
        public virtual void yy_ref_stack_rewind()
    { 
       this.yy_ref_stack_ix = 0;

    }
        public virtual yy_ref_obj yy_ref_stack_top()
    { 
       return this.yy_ref_factory.yy_ref_factory_array_deref( this.yy_ref_stack_area, this.yy_ref_stack_ix );

    }
        public virtual int yy_ref_stack_type( int     yy_ix )
    { 
       return this.yy_ref_factory.yy_ref_factory_array_deref_type( this.yy_ref_stack_area, yy_ix );

    }
        public virtual int yy_ref_obj_size( int     yy_ref_size, string file, int lineno )
    {
       return yy_ref_factory.yy_ref_obj_size( yy_ref_size, file, lineno );
    }

        public virtual object yy_restore_data( object     yy_data_ptr )
    {
       int ix, yy_absolute_sizeof_data = 0;
       this.yy_ref_stack_check_grow( yy_absolute_sizeof_data );

       for( ix = 0; ix < this.yy_ref_stack_ix; ix += 1 )
       {
       }

       return yy_data_ptr;
    }
        public virtual object yy_save_data( object     yy_data_ptr )
    {
       for( int ix = 0; ix < this.yy_ref_stack_ix; ix += 1 )
       {
       }

       return yy_data_ptr;
    }
        public virtual int yy_sizeof_data()
    {
       return 0;
    }
    
    }

// ---------------------------------------------------------------------- 

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public abstract class yy_ref_access_obj : yy_ref_memento_obj, yy_ref_access_ptr
    {

      public abstract yy_ref_obj yy_ref_factory_new_obj();
      public virtual void yy_ref_factory_assign( yy_ref_obj     yy_target       , yy_ref_obj     yy_source )
    {
       if( yy_source == null )
       {
          if( yy_target == null )
          {
             yy_target =  yy_ref_factory_new_obj(); return;
          } // assign default to NULL target.

          yy_target.yy_type( (int)0 );
          yy_target.yy_int( (int)0 );
          yy_target.yy_ptr( null );
          return;
       }

       // if target was NULL, allocate a new object.
       if( yy_target == null ) { 
          yy_target = yy_ref_factory_new_obj(); 
       }

       // assign source object to target.
       yy_target.yy_type( yy_source.yy_type() );
       yy_target.yy_int( yy_source.yy_int() );
       yy_target.yy_ptr( yy_source.yy_ptr() );
    }
      public virtual void yy_ref_factory_array_assign( yy_ref_obj[] yy_array, int     yy_target       , int     yy_source )
    {

       if( yy_array[yy_source] == null )
       {
          if( yy_array[yy_target] == null )
          {
             yy_array[yy_target] = yy_ref_factory_new_obj();
             return;
          } // assign default to NULL target.

          yy_array[yy_target].yy_type( (int)0 );
          yy_array[yy_target].yy_int( (int)0 );
          yy_array[yy_target].yy_ptr( null );
          return;
       }

       if( yy_array[yy_target] == null )
          yy_array[yy_target] = yy_ref_factory_new_obj();

       yy_array[yy_target].yy_type( yy_array[yy_source].yy_type() );
       yy_array[yy_target].yy_int( yy_array[yy_source].yy_int() );
       yy_array[yy_target].yy_ptr( yy_array[yy_source].yy_ptr() );
    }
    
      public virtual void yy_ref_factory_array_assign( yy_ref_obj[] yy_array, int     yy_target   , yy_ref_obj     yy_source )
    {
       if( yy_source == null )
       {
          if( yy_array[yy_target] == null )
          {
             yy_array[yy_target] = yy_ref_factory_new_obj(); return;
          } // assign default to NULL target.

          yy_array[yy_target].yy_type( (int)0 );
          yy_array[yy_target].yy_int( (int)0 );
          yy_array[yy_target].yy_ptr( null );
          return;
       }

       if( yy_array[yy_target] == null )
          yy_array[yy_target] = yy_ref_factory_new_obj();

       yy_array[yy_target].yy_type( yy_source.yy_type() );
       yy_array[yy_target].yy_int( yy_source.yy_int() );
       yy_array[yy_target].yy_ptr( yy_source.yy_ptr() );
    }
      public virtual yy_ref_obj yy_ref_factory_array_deref( yy_ref_obj[] yy_array, int     yy_source )
    {
       return yy_array[yy_source];
    }
    
      public virtual int yy_ref_factory_array_deref_int( yy_ref_obj[] yy_array, int     yy_source )
    {
       if( yy_array[yy_source] == null )
       {
          return 0;
       }

       return yy_array[yy_source].yy_int();
    }
    
      public virtual object yy_ref_factory_array_deref_ptr( yy_ref_obj[] yy_array, int     yy_source )
    {
       if( yy_array[yy_source] == null )
       {
          return null;
       }

       return yy_array[yy_source].yy_ptr();
    }
    
      public virtual int yy_ref_factory_array_deref_type( yy_ref_obj[] yy_array, int     yy_source )
    {
       if( yy_array[yy_source] == null )
       {
          return 0;
       }

       return yy_array[yy_source].yy_type();
    }

        protected yy_ref_access_obj()
    {
    }
    }

// ---------------------------------------------------------------------- 

    public class yy_ref_dl_obj : yy_const, yy_ref_dl_ptr
    {

      public virtual bool yy_ref_dl_ign()
    { 
       return false;

    }
      public virtual bool yy_ref_dl_ign( bool     yy_new_ref_stack_dl_ign )
    { 
       return false;

    }
      public virtual void yy_ref_dl_rslt_if_eq( object     yy_ref_rslt_to_dl )
    {
    }

        public yy_ref_dl_obj()
    {
    }
    }

// ---------------------------------------------------------------------- 

    public abstract class yy_ref_factory_obj         : yy_ref_access_obj, yy_ref_factory_ptr
    {
      public abstract yy_ref_obj yy_ref_factory_new_obj( int  yy_int, int  yy_type );
      public abstract yy_ref_obj yy_ref_factory_new_obj( int  yy_int );
      public abstract override yy_ref_obj yy_ref_factory_new_obj();
      public abstract yy_ref_obj[] yy_ref_factory_new_array( int yy_size );
      public abstract void yy_ref_factory_ast_delete( yy_ref_obj[] yy_ref );
      public abstract yy_ref_obj[] yy_ref_factory_grow_array( int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom, int yy_copy_top );
      public abstract yy_ref_obj[] yy_ref_factory_grow_array( int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size, int yy_copy_bottom );
      public abstract yy_ref_obj[] yy_ref_factory_grow_array( int yy_new_size, yy_ref_obj[] yy_old_array, int yy_old_size );
      public abstract int yy_ref_obj_size( int yy_ref_size, string file, int lineno );

        protected yy_ref_factory_obj()
    {
    }
    }

// ---------------------------------------------------------------------- 

    public abstract class yy_ref_memento_obj : yy_ref_dl_obj, yy_ref_memento_ptr
    {
      public abstract object yy_ref_restore_data( object yy_data_ptr, yy_ref_obj[] yy_array, int yy_target );
      public abstract object yy_ref_save_data( object yy_data_ptr, yy_ref_obj[] yy_array, int yy_source );
      public abstract int yy_ref_sizeof_data();

        protected yy_ref_memento_obj()
    {
    }
    }

// ---------------------------------------------------------------------- 

    public class yy_syna_lookup_obj : yy_const, yy_syna_lookup_ptr
    {

      public virtual yy_synamsg_ptr yy_syna_lookup_msg( int     yy_syna_num )
    { 
       return null;
    }
      public virtual void yy_syna_lookup_msg_done( yy_synamsg_ptr     yy_syna_msg )
    {
    }

        public yy_syna_lookup_obj()
    {
    }
    }

// ---------------------------------------------------------------------- 

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_syna_lookup_file_obj : yy_syna_lookup_tbl_obj
    {
      protected yy_err_ptr   yy_this_err_ptr;
      protected yy_synamsg_cache_obj  yy_syna_cache_root;
      protected string yy_syna_filename;

        public yy_syna_lookup_file_obj( yy_err_ptr         yy_new_err_ptr,
                                        yy_synamsg_dflt_ptr[] yy_new_syna_tbl,
                                        int                     yy_new_syna_tbl_max ) : base( yy_new_syna_tbl, yy_new_syna_tbl_max )
    {
       this.yy_this_err_ptr = yy_new_err_ptr;
       this.yy_syna_cache_root = null;
       this.yy_syna_filename = null;
    }
        public yy_syna_lookup_file_obj( yy_err_ptr         yy_new_err_ptr,
                                        yy_synamsg_dflt_ptr[] yy_new_syna_tbl) : base( yy_new_syna_tbl, (int)0 )
    {
       this.yy_this_err_ptr = yy_new_err_ptr;
       this.yy_syna_cache_root = null;
       this.yy_syna_filename = null;
    }
        public yy_syna_lookup_file_obj( yy_err_ptr         yy_new_err_ptr)
    {
       this.yy_this_err_ptr = yy_new_err_ptr;
       this.yy_syna_cache_root = null;
       this.yy_syna_filename = null;
    }
        public yy_syna_lookup_file_obj()
    {
       this.yy_this_err_ptr = null;
       this.yy_syna_cache_root = null;
       this.yy_syna_filename = null;
    }

      public string yy_err_syna_filename()
    { 
       return this.yy_syna_filename;
    }
      public virtual string yy_err_syna_filename( string yy_new_filename )
    { 
       return this.yy_syna_filename = yy_new_filename;
    }

      public override yy_synamsg_ptr yy_syna_lookup_msg( int     yy_syna_num )
    {
       yy_synamsg_cache_obj yy_syna_msg = this.yy_syna_cache_root;
       yy_synamsg_cache_obj yy_syna_childp = null; // to be non-NULL, you have to go less/more

       while( yy_syna_msg != null )
       {
          yy_syna_childp = yy_syna_msg;
          if( yy_syna_num < yy_syna_msg.yy_synamsg_number() )
          {
             yy_syna_msg = yy_syna_childp.yy_synamsg_less_ptr();
          }
          else
             if( yy_syna_msg.yy_synamsg_number() < yy_syna_num )
             {
                yy_syna_msg = yy_syna_childp.yy_synamsg_more_ptr();
             }
             else
             { // found it!
                return yy_syna_msg;
             }
       }
       // setup to find the parent message.
      if( yy_syna_filename != null )
      {
      ifstream stream = new ifstream( yy_syna_filename, 0 );

      char[] yy_curr_string = null;
       int yy_index   = 0;
       int yy_curr_num;

         if( stream == null || !(bool)stream )
         {
            string yy_bad_filename = yy_syna_filename;
            yy_syna_filename = null;
            if( this.yy_this_err_ptr != null )
               this.yy_this_err_ptr.yy_err_report( 13, yy_bad_filename );
            stream = null;
         }

         if( stream != null )
         { // find our message in the syna file, if we can...
             /* read from stream until we see a newline                */
             int ch = stream.get();
             while( ch != -1 && ch != '\n' )
             {
                ch = stream.get();
             }

             yy_curr_num = 0;
             ch = (int) ' ';

             while( stream.good() && yy_curr_num != yy_syna_num )
             {
                yy_curr_num = 0;
                ch = stream.get();
                while( ch == ' ' || ch == '\t' )
                {
                   ch = stream.get();
                }
                while( ch >= '0' && ch <= '9' )
                {
                   yy_curr_num = yy_curr_num * 10 + ( ch - '0' );
                   ch = stream.get();
                }
                if( yy_curr_num == yy_syna_num )
                {
                   break;
                }
                while( ch != -1 && ch != '\n' )
                {
                   ch = stream.get();
                }

                ch = (int) ' ';
             }

             if( yy_curr_num == yy_syna_num )
             {
                // we found the syna line... can we convert it to a message element?
                yy_index = 0;
                yy_curr_string = new char[1024];
                if( yy_curr_string == null )
                {
                   if( this.yy_this_err_ptr != null )
                      this.yy_this_err_ptr.yy_err_report( yy_err_num_no_memory_ );
                   return null;
                }

                while( ch == ' ' || ch == '\t' )
                {
                   ch = stream.get();
                }
                bool yy_lead_quote = (ch == '"');
                bool yy_trail_quote = false;

                while( ch != -1 && ch != '\n' )
                {

                   // don't allow idents in messages to exceed 1024 characters

                   if( 1023 <= yy_index )
                   {
                      yy_index = 1023;
                   }

                   if( ch == '"' )
                   {
                     if( yy_index == 0 )
                        yy_lead_quote = true;
                     else
                        yy_trail_quote = true;
                     yy_curr_string[yy_index++] = (char)ch;
                   }
                   else if( ch != '\\' )
                   {
                     yy_curr_string[yy_index++] = (char)ch;
                     yy_trail_quote = false;
                   }
                   else
                   { // handle escape mechanisms.
                     ch = stream.get();
                     if( ch == -1 || ch == '\n' )
                        break;
                     yy_trail_quote = false;
                     switch (ch)
                     {
                       case 'n': yy_curr_string[yy_index++] = (char)'\n'; break;
                       case 't': yy_curr_string[yy_index++] = (char)'\t'; break;
                       default : yy_curr_string[yy_index++] = (char)ch; break;
                     }

                     // apparently we don't need to do anything 
                     // to handle the escape mechanism...
                     // we just need to make sure it doesn't cause
                     // problems for trailing or leading double quotes.
                   }
                   ch = stream.get();
                }

                if( ( yy_lead_quote && yy_trail_quote ) )
                {
                   yy_index -= 2;
                   for( int yy_dx = 0; yy_dx < yy_index; yy_dx++ )
                   {
                      yy_curr_string[yy_dx] = yy_curr_string[yy_dx+1];

                   }
                }
                   
                // end-of-string ...
                // don't allow idents in messages to exceed 1024 characters

                if( 1023 <= yy_index )
                {
                   yy_index = 1023;
                }

                yy_curr_string[yy_index] = '\0';

                stream = null;

                yy_syna_msg = new yy_synamsg_cache_obj( yy_syna_num, new string( yy_curr_string, 0, yy_index ), 
                                                        (yy_synamsg_cache_obj)null, (yy_synamsg_cache_obj)null, yy_syna_childp );
                if( yy_syna_msg == null )
                {
                   yy_err.yy_err_report( yy_err_num_no_memory_ );
                   return null;
                }

                if( yy_syna_childp == null )
                   yy_syna_cache_root = yy_syna_msg;
                else if( yy_syna_num < yy_syna_childp.yy_synamsg_number() )
                   yy_syna_childp.yy_synamsg_less_ptr( yy_syna_msg );
                else
                   yy_syna_childp.yy_synamsg_more_ptr( yy_syna_msg ); 
 
                return yy_syna_msg;
             }

             // if we didn't find the syna message in the file...
             // we will try to find it in some other normal place...
      }           
         }

       return base.yy_syna_lookup_msg( yy_syna_num );
    }
    }

// ---------------------------------------------------------------------- 

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_syna_lookup_redir_obj : yy_syna_lookup_obj
    {
      protected yy_syna_lookup_ptr  yy_this_syna_lookup_to_lookup_with_ptr;

        public yy_syna_lookup_redir_obj( yy_syna_lookup_ptr    yy_new_syna_lookup_to_lookup_with_ptr)
    {
       yy_this_syna_lookup_to_lookup_with_ptr = yy_new_syna_lookup_to_lookup_with_ptr;
    }
        public yy_syna_lookup_redir_obj()
    {
       yy_this_syna_lookup_to_lookup_with_ptr = null;
    }

      public yy_syna_lookup_ptr yy_syna_lookup_to_lookup_with_ptr()
    {
       return yy_this_syna_lookup_to_lookup_with_ptr;
    }
      public virtual yy_syna_lookup_ptr yy_syna_lookup_to_lookup_with_ptr( yy_syna_lookup_ptr yy_new_syna_lookup_to_lookup_with_ptr )
    {
       yy_this_syna_lookup_to_lookup_with_ptr = yy_new_syna_lookup_to_lookup_with_ptr; 
       return yy_this_syna_lookup_to_lookup_with_ptr;
    }
      public override yy_synamsg_ptr yy_syna_lookup_msg( int     yy_syna_num )
    {
       if( yy_this_syna_lookup_to_lookup_with_ptr == null )
          return null;

       return yy_this_syna_lookup_to_lookup_with_ptr.yy_syna_lookup_msg( yy_syna_num );
    }
      public override void yy_syna_lookup_msg_done( yy_synamsg_ptr     yy_syna_msg )
    {
       if( yy_this_syna_lookup_to_lookup_with_ptr == null )
          return;

       yy_this_syna_lookup_to_lookup_with_ptr.yy_syna_lookup_msg_done( yy_syna_msg );
    }
    }

// ---------------------------------------------------------------------- 

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_syna_lookup_tbl_obj : yy_syna_lookup_obj
    {
      protected yy_synamsg_dflt_ptr[] yy_syna_tbl;
      protected int yy_syna_tbl_max;

        public yy_syna_lookup_tbl_obj( yy_synamsg_dflt_ptr[] yy_new_syna_tbl, int yy_new_syna_tbl_max )
    {
       yy_syna_tbl = yy_new_syna_tbl;
       yy_syna_tbl_max = yy_new_syna_tbl_max;
    }
        public yy_syna_lookup_tbl_obj( yy_synamsg_dflt_ptr[] yy_new_syna_tbl )
    {
       yy_syna_tbl = yy_new_syna_tbl;
       yy_syna_tbl_max = 0;
    }
        public yy_syna_lookup_tbl_obj()
    {
       yy_syna_tbl = null;
       yy_syna_tbl_max = 0;
    }

      public override yy_synamsg_ptr yy_syna_lookup_msg( int     yy_syna_num )
    {
       if( yy_syna_tbl == null )
          return null;

       int yy_first, yy_last;

       yy_first = 0;
       yy_last  = yy_syna_tbl_max;
       int yy_curr;

       yy_curr = ( yy_first + yy_last ) >> 1;

       while( yy_first <= yy_last )
       {
          if( yy_syna_num < this.yy_syna_tbl[yy_curr].yy_synamsg_number() )
             yy_last = yy_curr - 1;
          else if( yy_syna_num <= this.yy_syna_tbl[yy_curr].yy_synamsg_number() )
             break;
          else 
             yy_first = yy_curr + 1;

          yy_curr = ( yy_first + yy_last ) >> 1;
       }

       if( yy_curr < 0 || this.yy_syna_tbl_max < yy_curr )
       {
          return null;
       }

       if( yy_syna_num == this.yy_syna_tbl[yy_curr].yy_synamsg_number() )
          return this.yy_syna_tbl[yy_curr];

       return null;
    }
    }

// ---------------------------------------------------------------------- 

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_synamsg_cache_obj : yy_synamsg_dflt_obj, yy_synamsg_cache_ptr
    {

      protected yy_synamsg_cache_obj yy_less_ptr;
      protected yy_synamsg_cache_obj yy_more_ptr;
      protected yy_synamsg_cache_obj yy_par_ptr;

        public yy_synamsg_cache_obj( int         yy_new_synamsg_number     , string     yy_new_synamsg_message  , 
                                     yy_synamsg_cache_obj yy_new_less_ptr         , 
                                     yy_synamsg_cache_obj yy_new_more_ptr , 
                                     yy_synamsg_cache_obj yy_new_par_ptr ) : base( yy_new_synamsg_number, yy_new_synamsg_message )
    {
       this.yy_less_ptr = yy_new_less_ptr;
       this.yy_more_ptr = yy_new_more_ptr;
       this.yy_par_ptr = yy_new_par_ptr;
    }
        public yy_synamsg_cache_obj( int         yy_new_synamsg_number     , string     yy_new_synamsg_message  , 
                                     yy_synamsg_cache_obj yy_new_less_ptr         , 
                                     yy_synamsg_cache_obj yy_new_more_ptr ) : base( yy_new_synamsg_number, yy_new_synamsg_message )
    {
       this.yy_less_ptr = yy_new_less_ptr;
       this.yy_more_ptr = yy_new_more_ptr;
       this.yy_par_ptr = null;
    }
        public yy_synamsg_cache_obj( int         yy_new_synamsg_number     , string     yy_new_synamsg_message  , 
                                     yy_synamsg_cache_obj yy_new_less_ptr    ) : base( yy_new_synamsg_number, yy_new_synamsg_message )
    {
       this.yy_less_ptr = yy_new_less_ptr;
       this.yy_more_ptr = null;
       this.yy_par_ptr = null;
    }
        public yy_synamsg_cache_obj( int         yy_new_synamsg_number     , string     yy_new_synamsg_message ) : base( yy_new_synamsg_number, yy_new_synamsg_message )
    {
       this.yy_less_ptr = null;
       this.yy_more_ptr = null;
       this.yy_par_ptr = null;
    }
        public yy_synamsg_cache_obj( int         yy_new_synamsg_number ) : base( yy_new_synamsg_number )
    {
       this.yy_less_ptr = null;
       this.yy_more_ptr = null;
       this.yy_par_ptr = null;
    }
        public yy_synamsg_cache_obj()                                                              
    {
       yy_less_ptr = null;
       yy_more_ptr = null;
       yy_par_ptr = null;

    }

      public yy_synamsg_cache_obj yy_synamsg_less_ptr()
    { 
      return yy_less_ptr;
    }
      public yy_synamsg_cache_obj yy_synamsg_less_ptr( yy_synamsg_cache_obj yy_new_less_ptr )
    { 
      return yy_less_ptr = yy_new_less_ptr;
    }
      public yy_synamsg_cache_obj yy_synamsg_more_ptr()
    { 
      return yy_more_ptr;
    }
      public yy_synamsg_cache_obj yy_synamsg_more_ptr( yy_synamsg_cache_obj yy_new_more_ptr )
    { 
      return yy_more_ptr = yy_new_more_ptr;
    }
      public yy_synamsg_cache_obj yy_synamsg_parent_ptr()
    { 
      return yy_par_ptr;
    }
      public yy_synamsg_cache_obj yy_synamsg_parent_ptr( yy_synamsg_cache_obj yy_new_par_ptr )
    { 
      return yy_par_ptr = yy_new_par_ptr;
    }
   }   

// ---------------------------------------------------------------------- 

    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_synamsg_dflt_obj : yy_synamsg_obj
    {
      protected int yy_synamsg_num;
      protected string yy_synamsg_msg;

        public yy_synamsg_dflt_obj( int yy_new_synamsg_num, string yy_new_synamsg_msg )
    { 
       yy_synamsg_num = yy_new_synamsg_num;
       yy_synamsg_msg = yy_new_synamsg_msg;
    }
        public yy_synamsg_dflt_obj( int yy_new_synamsg_num )
    { 
       yy_synamsg_num = yy_new_synamsg_num;
       yy_synamsg_msg = "";
    }
        public yy_synamsg_dflt_obj()
    { 
       yy_synamsg_num = 0;
       yy_synamsg_msg = "";
    }

         public override string yy_synamsg_message()
    { 
         return yy_synamsg_msg;
    }
         public virtual int yy_synamsg_number()
    { 
      return yy_synamsg_num;
    }
    }

// ---------------------------------------------------------------------- 

    public class yy_synamsg_obj : yy_synamsg_ptr
    {

      public virtual string yy_synamsg_message()
    { 
       return null;
    }

        public yy_synamsg_obj()
    {
    }
    }

}
