// Stands in for the DevExpress control library (no registry serves it): the kind of an editor button,
// which chooses its glyph.
namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Glyph,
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
        SpinRight
    }
}
