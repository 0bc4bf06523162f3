/*
 * An unquoted run of operand text. Accept sends it to the visitor overload that decides from its
 * characters whether to quote it.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class ValueToken : Token
    {
        public ValueToken(string text)
            : base(text)
        {
        }

        public override void Accept(TokenVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
