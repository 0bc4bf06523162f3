using System.CodeDom.Compiler;

namespace yy_lol
{
    
    
    /// <summary>
    /// Implements a default backtracking queue.
    /// </summary>
    [GeneratedCode("Yacc++", "2.5.18.0")]
    public class yy_psr_bktrk_queue_obj :
        yy_ref_stack_obj
    {
        #region Attributes

        /// <summary>
        /// the read index for the queue
        /// </summary>
        protected int yy_bktrk_read_ix;
        #endregion

        #region Operations
        /// <summary>
        /// Constructs a backtracking queue.
        /// </summary>
        /// <param name="yy_new_ref_factory">       the metadata factory </param>
        /// <param name="yy_new_psr_bktrk_queue_max">  the maximum size of the queue
        /// </param>
        public yy_psr_bktrk_queue_obj(yy_ref_factory_ptr yy_new_ref_factory,
            int yy_new_psr_bktrk_queue_max) : base(yy_new_ref_factory, yy_new_psr_bktrk_queue_max)
        {
            yy_bktrk_read_ix = 0;
        }
        
        /// <summary>
        /// Determines if the queue is empty.
        /// </summary>
        /// <returns> true if empty; otherwise, false </returns>
        public bool yy_psr_bktrk_queue_empty()
        {
            return(yy_ref_stack_ix == yy_bktrk_read_ix);
        }
        
        /// <summary>
        /// Gets the number of entries stored in the queue.
        /// </summary>
        /// <returns> the number of entries </returns>
        public int yy_psr_bktrk_queue_entries()
        {
            return(yy_ref_stack_entries());
        }
        
        /// <summary>
        /// Gets the next entry in the queue.
        /// </summary>
        /// <returns> the next entry </returns>
        public yy_ref_obj yy_psr_bktrk_queue_entry()
        {
            return yy_ref_stack_area[yy_bktrk_read_ix];
        }
        
        /// <summary>
        /// Gets the specified queue entry.
        /// </summary>
        /// <param name="yy_ix">  the queue index
        /// </param>
        /// <returns> the entry </returns>
        public yy_ref_obj yy_psr_bktrk_queue_entry(int yy_ix)
        {
            return yy_ref_stack_area[yy_ix];
        }
        
        /// <summary>
        /// Gets the next integer entry in the queue.
        /// </summary>
        /// <param name="yy_ix"> the integer entry
        /// </param>
        /// <returns> the integer entry </returns>
        public int yy_psr_bktrk_queue_int(int yy_ix)
        {
            return(yy_ref_stack_int(yy_ix));
        }

     /// <summary>
     /// Pushes new data onto the queue.
     /// </summary>
     /// <param name="yy_new_value">   the new data
     /// </param>
        public void yy_psr_bktrk_queue_push(yy_ref_obj yy_new_value)
        {
            yy_ref_stack_check_grow();
            if (yy_ref_stack_area[yy_ref_stack_ix] == null)
            {
               yy_ref_stack_area[yy_ref_stack_ix] = 
			       (yy_ref_obj) yy_ref_factory.yy_ref_factory_new_obj
                        (
                         yy_new_value.yy_type(), 
						 yy_new_value.yy_int()
						);
               yy_ref_stack_area[yy_ref_stack_ix].yy_ptr(
                    yy_new_value.yy_ptr());
			} 
			else 
			{
				yy_ref_stack_area[yy_ref_stack_ix].yy_type(
				    yy_new_value.yy_type());
				yy_ref_stack_area[yy_ref_stack_ix].yy_int(
				    yy_new_value.yy_int());
				yy_ref_stack_area[yy_ref_stack_ix].yy_ptr(
				    yy_new_value.yy_ptr());
            }
            yy_ref_stack_ix++;
        }
        
        /// <summary>
        /// Gets the read index of the queue.
        /// </summary>
        /// <returns>  the read index </returns>
        public int yy_psr_bktrk_queue_read_ix()
        {
            return(yy_bktrk_read_ix);
        }
        
        /// <summary>
        /// Redos past entries.
        /// </summary>
        /// <param name="yy_redo_count">  the number of entries to redo
        /// </param>
        public void yy_psr_bktrk_queue_redo(int yy_redo_count)
        {
            if (yy_redo_count < yy_bktrk_read_ix)
            {
                yy_bktrk_read_ix -= yy_redo_count;
            }
            else
            {
                yy_bktrk_read_ix = 0;
            }
        }
        
        /// <summary>
        /// Removes entries from the front of the queue.
        /// </summary>
        /// <param name="yy_remove_count">  the number of entries to remove
        /// </param>
        public void yy_psr_bktrk_queue_remove(int yy_remove_count)
        {
            if (yy_remove_count < yy_ref_stack_ix - yy_bktrk_read_ix)
            {
                yy_bktrk_read_ix += yy_remove_count;
            }
            else
            {
                yy_bktrk_read_ix = yy_ref_stack_ix;
            }
        }
        
        /// <summary>
        /// Resets the read index of the queue to the specified index which could
        /// move forward or backward.
        /// </summary>
        /// <param name="yy_new_read_ix">  the read index
        /// </param>
        public void yy_psr_bktrk_queue_reset_to(int yy_new_read_ix)
        {
            yy_bktrk_read_ix = yy_new_read_ix;
        }
        
        /// <summary>
        /// Rewinds the queue to its initial state.
        /// </summary>
        public void yy_psr_bktrk_queue_rewind()
        {
            yy_bktrk_read_ix = 0;
            yy_ref_stack_rewind();
        }
        
        /// <summary>
        /// Gets the type of the specified queue entry.
        /// </summary>
        /// <param name="yy_ix"> the queue index   </param>
        /// <returns> the type</returns>
        public int yy_psr_bktrk_queue_type(int yy_ix)
        {
            return(yy_ref_stack_type(yy_ix));
        }
        #endregion

		/// <summary>
		/// Create a common backtrack queue
		/// </summary>
		/// <param name="yy_new_ref_factory">the one that will be used to create all references</param>
        public yy_psr_bktrk_queue_obj(yy_ref_factory_ptr yy_new_ref_factory) : base(yy_new_ref_factory, 8192)
        {
            yy_bktrk_read_ix = 0;
        }
        
         /// <summary>
        /// Create a common backtrack queue. Do not use this.
        /// </summary>
        public yy_psr_bktrk_queue_obj() : base(null, 8192)
	    {
            yy_bktrk_read_ix = 0;
	    }

        /// <summary>
        /// Restore previously saved data
        /// </summary>
        /// <param name="yy_data_ptr">if data needs to be converted, use it as the converted data.</param>
        public override object yy_restore_data(object yy_data_ptr)
        {
            yy_data_ptr = base.yy_restore_data(yy_data_ptr);
            return yy_data_ptr;
        }

        /// <summary>
        /// Save internal data
        /// </summary>
        /// <param name="yy_data_ptr">if data needs to be converted, use this as the converted data.</param>
        public override object yy_save_data(object yy_data_ptr)
        {
            yy_data_ptr = base.yy_save_data(yy_data_ptr);
            return yy_data_ptr;
        }

         /// <summary>
        /// return the size of the saved structure
        /// </summary>
        public override int yy_sizeof_data()
        {
            return 0;
        }
    }
}
