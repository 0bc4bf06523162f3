namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM
{
    /// <summary>
    /// What kind the CommentType should be.
    /// </summary>
    public enum CommentType
    {
        /// <summary>
        /// Comment is only one line.
        /// </summary>
        LineComment,

        /// <summary>
        /// Comment can contain multiple lines.
        /// </summary>
        BlockComment,

        /// <summary>The name the exchange model gives <see cref="LineComment"/>.</summary>
        SingleLine = LineComment,

        /// <summary>The name the exchange model gives <see cref="BlockComment"/>.</summary>
        MultiLine = BlockComment
    }


    /// <summary>
    /// One comment attached to an STL statement, token or parameter. Content and placement are
    /// read-only through this interface.
    /// </summary>
    public interface ICommentItemEOM
    {
        /// <summary>
        /// The only writable member, so a UId can be set after the comment is built.
        /// </summary>
        int Uid
        {
            get;
            set;
        }

        /// <summary>
        /// The content of the comment.
        /// </summary>
        string CommentString
        {
            get;
        }

        /// <summary>
        /// The comment appears  1 = before;  2 = after;  3 = besides the register command line.
        /// </summary>
        int CommentPosition
        {
            get;
        }

        /// <summary>
        /// What kind of comment should be generated.
        /// </summary>
        CommentType CommentType
        {
            get;
        }

        /// <summary>
        /// How many blanks before the comment.
        /// </summary>
        int BlanksBeforeComment
        {
            get;
        }
    }
}
