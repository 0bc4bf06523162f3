/*
 * Lists the kinds a node in the openness tree can take. Each ISCLOpennessNode reports one of them
 * through NodeType, ranging from layout items such as blanks, new lines and comments to operands,
 * calls and statements.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// The Possible types of opennessNodes.
    /// </summary>
    internal enum BRIVOBEXOpennessNodeType
    {
        /// <summary>
        /// None has the value 0, so a node type that was never set reads as None.
        /// </summary>
        None,
        Blank,
        NewLine,
        Text,
        LineComment,
        LineCommentInserted,
        Comment,
        CommentInserted,
        Region,
        EndRegion,
        PragmaBegin,
        PragmaEnd,
        Token,
        Operator,
        Keyword,
        Delimiter,
        Access,
        Operand,
        Constant,
        LocalVariable,
        GlobalVariable,
        PredefinedVariable,
        NamedValueConstant,
        Component,
        Address,
        Indirect,
        Label,
        DataType,
        CallInfo,
        Instance,
        Instruction,
        Parameter,
        Statement,
        Expression
    }
}
