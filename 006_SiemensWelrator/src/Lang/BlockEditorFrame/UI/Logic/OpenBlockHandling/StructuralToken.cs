/*
 * Holds one structural character, such as a dot or a bracket, as its text. Accept calls the
 * visitor's StructuralToken overload.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal sealed class StructuralToken : Token
    {
        public StructuralToken(char text) : base (text.ToString())
        {
        }

        public override void Accept(TokenVisitor visitor)
        {
            visitor.Visit(this);
        }
    }
}
