/*
 * A value that was written between quote characters. Accept routes it to the visitor overload that
 * always writes it back inside quotes.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class QuotedValueToken : Token
    {
        public QuotedValueToken(string text) : base(text)
        {
        }

        public override void Accept(TokenVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
