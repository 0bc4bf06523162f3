// Stands in for the DevExpress control library (no registry serves it): the kind of an editor button,
// which chooses its glyph.
namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Ellipsis,
        Combo,
        Check,
        Radio,
        OK,
        Delete,
        Undo,
        Redo,
        Plus,
        Minus,
        Up,
        Down,
        Left,
        Right,
        SpinUp,
        SpinDown,
        SpinLeft,
        SpinRight,
        // After the built-in symbol kinds: EditorButton treats the kinds from Glyph on as glyph/caption buttons.
        Glyph
    }
}
