// Stands in for the DevExpress control library (no registry serves it): the border style of an editor or
// of one of its buttons, with the width it takes and its drawing.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraPrinting;
namespace DevExpress.XtraEditors.Controls
{
    public class Borders
    {
        public Borders(BorderStyles value)
        {
            Value = value;
        }

        public BorderStyles Value { get; set; }

        // Pixels the border takes on each side: none, one for the flat and simple styles, two for the 3D default.
        public int Width
        {
            get
            {
                switch (Value)
                {
                    case BorderStyles.NoBorder: return 0;
                    case BorderStyles.Default: return 2;
                    default: return 1;
                }
            }
        }

        // The flat styles that change as the mouse moves over them.
        public bool IsHotTracked
        {
            get { return Value == BorderStyles.HotFlat || Value == BorderStyles.UltraFlat; }
        }

        // A hot-tracked flat button grows over the editor's border when it becomes active.
        public bool IsExpandable
        {
            get { return IsHotTracked; }
        }

        // The gap kept between the border and the content: one pixel inside any border.
        public int RectIndent
        {
            get { return Value == BorderStyles.NoBorder ? 0 : 1; }
        }

        // The content area of a bounds: inside the border and the given indent.
        public Rectangle TransformRectangle(Rectangle bounds, int indent)
        {
            bounds.Inflate(-(Width + indent), -(Width + indent));
            return bounds;
        }

        // The outer size for a content size: the border and the indent on both sides.
        public Size TransformSize(Size size, int indent)
        {
            return new Size(size.Width + 2 * (Width + indent), size.Height + 2 * (Width + indent));
        }

        public Rectangle ClientRectangle(Rectangle bounds)
        {
            bounds.Inflate(-Width, -Width);
            return bounds;
        }

        // Draws the border in the editor's state and returns the area inside it.
        public Rectangle DrawEdges(Graphics g, Rectangle bounds, ButtonStates state, Color color)
        {
            DrawBorder3D(g, bounds, BorderSide.All, Value, state, color);
            return ClientRectangle(bounds);
        }

        public static void DrawBorder3D(Graphics g, Rectangle bounds, BorderSide sides, BorderStyles style, ButtonStates state, Color color)
        {
            if (style == BorderStyles.NoBorder || bounds.Width <= 0 || bounds.Height <= 0) return;
            Border3DSide side = 0;
            if ((sides & BorderSide.Left) != 0) side |= Border3DSide.Left;
            if ((sides & BorderSide.Top) != 0) side |= Border3DSide.Top;
            if ((sides & BorderSide.Right) != 0) side |= Border3DSide.Right;
            if ((sides & BorderSide.Bottom) != 0) side |= Border3DSide.Bottom;
            bool pushed = state == ButtonStates.Push || state == ButtonStates.DeepPush;
            switch (style)
            {
                case BorderStyles.Default:
                    ControlPaint.DrawBorder3D(g, bounds, pushed ? Border3DStyle.Sunken : Border3DStyle.Raised, side);
                    break;
                case BorderStyles.Simple:
                    ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Flat, side);
                    break;
                case BorderStyles.Flat:
                    ControlPaint.DrawBorder3D(g, bounds, pushed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner, side);
                    break;
                default:
                    // The hot-tracked styles show a frame only while hot or pushed.
                    if (state == ButtonStates.Hottrack || pushed)
                    {
                        ControlPaint.DrawBorder3D(g, bounds, pushed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner, side);
                    }
                    else if (style == BorderStyles.UltraFlat)
                    {
                        using (Pen pen = new Pen(color)) g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
                    }
                    break;
            }
        }
    }
}
