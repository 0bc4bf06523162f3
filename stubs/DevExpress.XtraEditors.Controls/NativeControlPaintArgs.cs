// Stands in for the DevExpress control library (no registry serves it): an editor part (a button of a
// given kind, or the editor's edges) to draw in the system look: its rectangle, state, fill and sides.
using System.Drawing;
using DevExpress.Utils.WXPaint;
using DevExpress.XtraPrinting;
namespace DevExpress.XtraEditors.Controls
{
    public class NativeControlPaintArgs : WXPPainterArgs
    {
        private ButtonPredefines kind;

        public NativeControlPaintArgs(Graphics graphics, Rectangle bounds, ButtonPredefines kind, ButtonStates state, Brush backBrush, bool enabled)
            : base(graphics, "BUTTON", bounds, 1, 1)
        {
            State = state;
            BackBrush = backBrush;
            Enabled = enabled;
            Kind = kind;
        }

        // Choosing the kind chooses the visual-style class and part drawn.
        public ButtonPredefines Kind
        {
            get { return kind; }
            set
            {
                kind = value;
                switch (kind)
                {
                    case ButtonPredefines.Combo: ThemeName = "COMBOBOX"; PartId = 1; break;
                    case ButtonPredefines.Check: ThemeName = "BUTTON"; PartId = 3; break;
                    case ButtonPredefines.Radio: ThemeName = "BUTTON"; PartId = 2; break;
                    case ButtonPredefines.SpinUp: ThemeName = "SPIN"; PartId = 1; break;
                    case ButtonPredefines.SpinDown: ThemeName = "SPIN"; PartId = 2; break;
                    default: ThemeName = "BUTTON"; PartId = 1; break;
                }
                StateId = !Enabled ? 4 : State == ButtonStates.Push || State == ButtonStates.DeepPush ? 3 : State == ButtonStates.Hottrack ? 2 : 1;
            }
        }

        public ButtonStates State { get; set; }

        public Brush BackBrush { get; set; }

        public bool Enabled { get; set; }

        // The sides whose edges are drawn.
        public BorderSide BorderSides { get; set; } = BorderSide.All;

        // Set once the painter has drawn the kind's own symbol, so the caller draws no glyph of its own.
        public bool KindDrawn { get; set; }
    }
}
