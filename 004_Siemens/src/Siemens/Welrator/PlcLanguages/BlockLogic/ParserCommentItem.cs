/*
 * Holds a comment the parser read from source, adding the source line number it came from to the
 * data that CommentItem already carries.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using PLInterface;

    internal class ParserCommentItem : CommentItem
    {
        /// <summary>
        /// Set only by the constructor or the LineNumber setter; nothing here checks that it is a
        /// valid line.
        /// </summary>
        private int m_LineNumber;

        internal int LineNumber
        {
            get { return m_LineNumber; }
            set { m_LineNumber = value; }
        }

        /// <summary>
        /// Create a new Parser Comment Item
        /// </summary>
        public ParserCommentItem(int dictID, string comment, int commentPos, int numBls, int numCrs, TokenType commentType, int lineNumber, int uid)
            : base(dictID, comment, commentPos, numBls, numCrs, commentType, uid)
        {
            m_LineNumber = lineNumber;
        }
    }
}
