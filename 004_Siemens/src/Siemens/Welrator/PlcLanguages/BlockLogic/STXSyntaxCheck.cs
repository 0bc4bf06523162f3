using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The syntax check of statement text; here the part the statement list shares with it: turning a comment
    /// token into the comment item that statements and calls keep.
    /// </summary>
    public partial class STXSyntaxCheck
    {
        /// <summary>
        /// The ident manager of the block the check works for, as the block sets it.
        /// </summary>
        public IIdentManager IdentManager { get; set; }

        /// <summary>
        /// The feedback context the block's messages go to, as the block sets it.
        /// </summary>
        public IFeedbackContext FeedbackContext { get; set; }

        /// <summary>
        /// A comment item is returned as it is; any other comment token becomes a comment item at the given
        /// token position with its text, spacing and UId, a line comment (COMMENTLINE) as LC, a block comment
        /// as Comment. The comment has no dictionary entry yet (0).
        /// </summary>
        internal static CommentItem HandleComment(TokenBase token, int tokenNumber)
        {
            if (token is CommentItem commentItem)
            {
                return commentItem;
            }
            TokenType commentType = token.Type == TokenType.COMMENTLINE ? TokenType.LC : TokenType.Comment;
            return new CommentItem(0, token.Value, tokenNumber, token.NumBLs, token.NumCRs, commentType, token.UId);
        }
    }
}
