// Stands in for the DevExpress control library (no registry serves it): draws editor buttons, check boxes
// and edges in the system look (the visual style where there is one, else the classic control parts), and
// gives back the rectangle left inside.
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using DevExpress.Utils.WXPaint;
using DevExpress.XtraPrinting;
namespace DevExpress.XtraEditors.Controls
{
    public static class NativeControlPaint
    {
        public static bool IsPossibleNativePaint()
        {
            return VisualStyleRenderer.IsSupported;
        }

        public static Rectangle DrawControl(NativeControlPaintArgs args)
        {
            Graphics g = args.Graphics;
            Rectangle r = args.Bounds;
            if (g == null || r.Width <= 0 || r.Height <= 0) return r;
            NativeCheckControlPaintArgs check = args as NativeCheckControlPaintArgs;
            if (check != null)
            {
                int stateId = args.StateId + (check.CheckState == CheckState.Checked ? 4 : check.CheckState == CheckState.Indeterminate ? 8 : 0);
                args.StateId = stateId;
            }
            if (IsPossibleNativePaint())
            {
                Painter.Draw(args);
                args.KindDrawn = args.Kind != ButtonPredefines.Glyph;
                return Painter.CalcContentRect(args);
            }
            ButtonState state = !args.Enabled ? ButtonState.Inactive : args.State == ButtonStates.Push || args.State == ButtonStates.DeepPush ? ButtonState.Pushed : ButtonState.Normal;
            if (check != null && check.CheckState != CheckState.Unchecked) state |= ButtonState.Checked;
            args.KindDrawn = true;
            switch (args.Kind)
            {
                case ButtonPredefines.Check: ControlPaint.DrawCheckBox(g, r, state); break;
                case ButtonPredefines.Radio: ControlPaint.DrawRadioButton(g, r, state); break;
                case ButtonPredefines.Combo: ControlPaint.DrawComboButton(g, r, state); break;
                case ButtonPredefines.SpinUp: ControlPaint.DrawScrollButton(g, r, ScrollButton.Up, state); break;
                case ButtonPredefines.SpinDown: ControlPaint.DrawScrollButton(g, r, ScrollButton.Down, state); break;
                case ButtonPredefines.SpinLeft: ControlPaint.DrawScrollButton(g, r, ScrollButton.Left, state); break;
                case ButtonPredefines.SpinRight: ControlPaint.DrawScrollButton(g, r, ScrollButton.Right, state); break;
                default:
                    ControlPaint.DrawButton(g, r, state);
                    args.KindDrawn = false;
                    break;
            }
            r.Inflate(-2, -2);
            return r;
        }

        // Draws the edges on the sides asked for and returns the rectangle inside them.
        public static Rectangle DrawControlEdges(NativeControlPaintArgs args)
        {
            Rectangle r = args.Bounds;
            Border3DSide sides = 0;
            if ((args.BorderSides & BorderSide.Left) != 0) sides |= Border3DSide.Left;
            if ((args.BorderSides & BorderSide.Top) != 0) sides |= Border3DSide.Top;
            if ((args.BorderSides & BorderSide.Right) != 0) sides |= Border3DSide.Right;
            if ((args.BorderSides & BorderSide.Bottom) != 0) sides |= Border3DSide.Bottom;
            if (args.Graphics != null && r.Width > 0 && r.Height > 0) ControlPaint.DrawBorder3D(args.Graphics, r, Border3DStyle.Sunken, sides);
            int left = (sides & Border3DSide.Left) != 0 ? 2 : 0;
            int top = (sides & Border3DSide.Top) != 0 ? 2 : 0;
            int right = (sides & Border3DSide.Right) != 0 ? 2 : 0;
            int bottom = (sides & Border3DSide.Bottom) != 0 ? 2 : 0;
            return new Rectangle(r.X + left, r.Y + top, System.Math.Max(0, r.Width - left - right), System.Math.Max(0, r.Height - top - bottom));
        }
    }
}
