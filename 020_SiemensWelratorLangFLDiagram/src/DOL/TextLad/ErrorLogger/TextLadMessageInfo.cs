/*
 * An immutable record of one logged TextLad message: its id, the UID of the element it refers to,
 * and its parameters. The two-argument constructor sets the UID to -1, whereas the logger's own
 * default is 0.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger
{
    internal class TextLadMessageInfo
    {
        #region properties
        public TextLadMessageId TextLadMessageId { get; }
        public int Uid { get; }
        /// <summary>
        /// The array is stored by reference, so later edits to it, such as replacing nulls with
        /// empty strings, show through this property.
        /// </summary>
        public object[] MessageParameters { get; }
        #endregion properties

        #region constructors
        public TextLadMessageInfo(int uid, TextLadMessageId id, object[] messageParameters)
        {
            Uid = uid;
            TextLadMessageId = id;
            MessageParameters = messageParameters;
        }

        public TextLadMessageInfo(TextLadMessageId id, object[] messageParameters)
        {
            Uid = -1;
            TextLadMessageId = id;
            MessageParameters = messageParameters;
        }
        #endregion constructors
    }
}
