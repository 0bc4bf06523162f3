/*
 * Holds one STL comment for the external object model and converts it to and from the internal
 * CommentItem. The comment type maps between SingleLine/MultiLine and the CSLComment/CMLComment
 * token types. Uid is the only property that can change after construction.
 */
using System;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
  internal class CommentItemEOM : ICommentItemEOM
  {
    public CommentItemEOM(
      int uid,
      string commentString,
      int commentPosition,
      CommentType commentType,
      int blanksBeforeComment)
    {
      this.Uid = uid;
      this.CommentString = commentString;
      this.CommentPosition = commentPosition;
      this.CommentType = commentType;
      this.BlanksBeforeComment = blanksBeforeComment;
    }

    public int Uid { get; set; }

    public string CommentString { get; }

    public int CommentPosition { get; }

    public CommentType CommentType { get; }

    public int BlanksBeforeComment { get; }

    public static ICommentItem ToCommentItem(ICommentItemEOM commentItemEom)
    {
      // Any comment type other than SingleLine becomes CMLComment.
      TokenType tokenType = commentItemEom.CommentType == CommentType.SingleLine ? TokenType.CSLComment : TokenType.CMLComment;
      // The two extra CommentItem arguments are passed as 0, so whatever they held before is lost
      // on a round trip through this class.
      return (ICommentItem) new CommentItem(0, commentItemEom.CommentString, commentItemEom.CommentPosition, commentItemEom.BlanksBeforeComment, 0, tokenType, commentItemEom.Uid);
    }

    public static ICommentItemEOM FromCommentItem(CommentItem commentItem)
    {
      // Every token type other than CSLComment maps to MultiLine.
      CommentType commentType = commentItem.Type == TokenType.CSLComment ? CommentType.SingleLine : CommentType.MultiLine;
      return (ICommentItemEOM) new CommentItemEOM(commentItem.UId, commentItem.CommentString, commentItem.CommentPosition, commentType, commentItem.NumBLs);
    }
  }
}
