namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    /// <summary>
    /// Numbers of the errors the gates' node checks report in an ErrorMessage. The tab checks are the
    /// classic generator's (13, 14, 15, as its ParseTab reports them); the others follow its highest number.
    /// </summary>
    internal static class ErrorCode
    {
        public const int AST_TOO_FEW_SONS_FOR_NODE = 13;
        public const int LNCT_INVALID_LAST_ELEMENT_OF_TAB_COMP = 14;
        public const int LNCT_GATETYPE_NOT_VALID_FOR_PARENT = 15;
        public const int GATE_NOT_ALLOWED_ON_NODE_POSITION = 49;
        public const int UNSPEC_GATE_NOT_ALLOWED_ON_NODE_POSITION = 50;
        public const int AST_OPENBRANCH_BELOW_WRONG_NODE = 51;
    }
}
