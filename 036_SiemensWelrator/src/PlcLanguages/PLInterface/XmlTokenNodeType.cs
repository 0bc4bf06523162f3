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
        TemplateParameter,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        BC = 13,
        BasicAwlToken = 14,
        CALLINFO = CallInfo,
        CallParameter = 16,
        Comment = 17,
        Dereference = 18,
        ELEMENT = 19,
        IDENT_INFORMATION = IdentInformation,
        Instance = 21,
        InstanceTokenNode = 22,
        Invalid = 23,
        LABEL = Label,
        LC = 25,
        LargePeTokenNode = 26,
        LocationInfo = 27,
        NameOfConstantToken = 28,
        OPDACCESS = OpdAccess,
        PARAEXPR = 30,
        STATEMENT = Statement,
        StandardIdentifier = 32,
        StringToken = 33,
        TEMPLET = 34,
        TOKEN = Token,
        TOKEN_USER = 36,
        TokenSave = 37,
        TypeOfBlockToken = 38,
        USERTOKEN = UserToken,
        Unknown = 40,
        WordToken = 41,
    }
}
