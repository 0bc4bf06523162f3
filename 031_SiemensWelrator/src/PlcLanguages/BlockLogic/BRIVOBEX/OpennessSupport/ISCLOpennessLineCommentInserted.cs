namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for line comments.
    /// </summary>
    internal interface ISCLOpennessLineCommentInserted : ISCLOpennessNode
    {
        /// <summary>
        /// True, if the comment detected during import had no closing '*)' in the
        /// source code.
        /// </summary>
        bool NoClosingBracket { get; }
    }
}
