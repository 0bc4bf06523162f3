/*
 * Base of all call path tokens. It holds the token text and the neighbour links set by the lexer,
 * so a token's position in the path is computed on demand instead of stored. Accept defaults to
 * the visitor's generic method.
 */
using ICallPathTokenVisitor = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.ICallPathTokenVisitor;
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.BlockDebugger.Breakpoints
{
    internal abstract class CallPathToken
    {
        internal string Content { get; set; }
        internal CallPathToken Next { get; set; }
        internal CallPathToken Previous { get; set; }
        internal bool IsLast { get { return Next == null; } }
        internal bool IsFirst { get { return Previous == null; } }
        /// <summary>
        /// Recursively sums the lengths of all earlier tokens; for tokens "A", " ", "-&gt;" the
        /// separator's index is 0+1+1 = 2.
        /// </summary>
        internal virtual int GetIndex() { return IsFirst ? 0 : Previous.GetIndex() + Previous.GetLength(); }
        internal virtual int GetLength() { return Content.Length; }

        public override string ToString()
        {
            return string.Format("{0}: \"{1}\"", GetType().Name, Content);
        }

        internal virtual void Accept(ICallPathTokenVisitor visitor)
        {
            visitor.VisitToken(this);
        }
    }
}
