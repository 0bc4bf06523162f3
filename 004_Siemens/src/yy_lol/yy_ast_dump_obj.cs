namespace yy_lol
{
    
    
    /// <summary>
    /// Implements a default node class that can also be dumped.
    /// </summary>
    public abstract class yy_ast_dump_obj :
        yy_ast_nodump_obj,
        yy_ast_dump_ptr
    {
        #region Operations
        
        /// <summary>
        /// Checks to see if the specified node pointer is valid.
        /// </summary>
        /// <param name="yy_this_ast">  the node pointer
        /// </param>
        /// <returns> true if the argument is not null and the validity predicate
        /// of the argument returns true; otherwise, false </returns>
        public static bool yy_ast_valid_ptr(yy_ast_dump_ptr yy_this_ast)
        {
            // Null is treated as invalid, so callers can pass any pointer without checking it
            // first.
            return((yy_this_ast != null) && yy_this_ast.yy_valid_obj());
        }
        
        /// <summary>
        /// Determines if this node is valid.
        /// </summary>
        /// <returns> true always to indicate it is valid </returns>
        public virtual bool yy_valid_obj()
        {
            // Always true here; a derived class may override this to reject nodes, and
            // yy_ast_valid_ptr then reports them as invalid.
            return(true);
        }
        
        /// <summary>
        /// Dumps the the specified error message device.
        /// </summary>
        /// <param name="yy_this_err_obj">   the error-message device 
        /// </param>
        /// <param name="yy_dump_title">  the dump title </param>
        public abstract void yy_dump(yy_err_ptr yy_this_err_obj, string yy_dump_title);
        #endregion
    }
}
