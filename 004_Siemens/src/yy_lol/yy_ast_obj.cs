namespace yy_lol
{
    /// <summary>
    /// Implements a default abstract syntax tree.
    /// </summary>
    /// <seealso cref="yy_ast_nodump_ptr" />
    /// <seealso cref="yy_ast_ptr" />
    public class yy_ast_obj :
        yy_ast_nodump_obj,
        yy_ast_ptr
    {
        #region Attributes
        /// <summary>
        /// the node type
        /// </summary>
        public int yy_this_type;
        #endregion
        #region Operations

        /// <summary>
        /// Constructs a new node with the default type.
        /// </summary>
        public yy_ast_obj()
        {
            // Type 0 is the default node type; yy_type returns whatever is stored here.
            yy_this_type = 0;
        }

        /// <summary>
        /// Constructs a new node with the specified type.
        /// </summary>
        /// <param name="yy_new_this_type"> the node type </param>
        public yy_ast_obj(int yy_new_this_type)
        {
            // No range check is made; any integer is kept and returned unchanged by yy_type.
            yy_this_type = yy_new_this_type;
        }
        
        /// <summary>
        /// Gets the node type.
        /// </summary>
        /// <returns> the node type </returns>
        public override int yy_type()
        {
            return (yy_this_type);
        }
        #endregion
    }
}
