namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Indicates the type of node that is being generated.
    /// </summary>
    public enum XmlTokenNodeType
    {
        /// <summary>
        /// An unclassified node. If this is encountered then it is a problem.
        /// </summary>
        Undef = 0,

        /// <summary>
        /// The root node, under which all the <value>XmlTokenNodeType.Statement</value> nodes and 
        /// the <value>XmlTokenNodeType.UserToken</value> nodes reside.
        /// </summary>
        Statements,

        /// <summary>
        /// A statement node.
        /// </summary>
        Statement,

        /// <summary>
        /// A labelled token.
        /// </summary>
        Token,

        /// <summary>
        /// A user classified token.
        /// </summary>
        UserToken,

        /// <summary>
        ///  Tag or Parameter reference node.
        ///  </summary>
        OpdAccess,

        /// <summary>
        /// Identifier information (Kind - constant, etc.)
        /// </summary>
        IdentInformation,

        /// <summary>
        /// Code block data: jump labels
        /// </summary>
        Label,

        /// <summary>
        /// Code block data: line comments
        /// </summary>
        LineComment,

        /// <summary>
        /// Code block data: block comments
        /// </summary>
        BlockComment,

        /// <summary>
        /// Code block data: subroutine call information
        /// </summary>
        CallInfo,
        
        /// <summary>
        /// Code block data: calling convention parameters
        /// </summary>
        ParaExpression,

        /// <summary>
        /// Code block data: template arguments
        /// </summary>
        TemplateParameter
    }
}
