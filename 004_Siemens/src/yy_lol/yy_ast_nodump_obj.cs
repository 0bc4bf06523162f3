namespace yy_lol
{
    
    
    /// <summary>
    /// Implements a default, generic node class supporting
    /// retrieval of the node's type.
    /// </summary>
    /// <seealso cref="yy_ast_nodump_ptr" />
    public abstract class yy_ast_nodump_obj :
        yy_ast_nodump_ptr
    {
        #region Operations

        /// <summary>
        /// Gets the node type.
        /// </summary>
        /// <returns> the node type </returns>
        public abstract int yy_type();
        #endregion
    }
}
