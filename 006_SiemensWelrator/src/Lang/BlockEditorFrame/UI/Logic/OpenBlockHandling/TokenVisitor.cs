/*
 * Double-dispatch target for tokens: each concrete token's Accept picks one of these three
 * overloads.
 */
namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    internal abstract class TokenVisitor
    {
        public abstract void Visit(ValueToken valueToken);
        public abstract void Visit(QuotedValueToken quotedValueToken);
        public abstract void Visit(StructuralToken structuralToken);
    }
}
