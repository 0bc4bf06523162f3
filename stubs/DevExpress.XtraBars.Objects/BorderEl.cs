// Stands in for the DevExpress control library (no registry serves it): the border of a bar object (title
// bar, tab), or a frame drawn around a docked window on the sides it is given.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars.Painters;
namespace DevExpress.XtraBars.Objects
{
    public class BorderEl : ObjectEl
    {
        // The sides of a docked window that get an outer border.
        [System.Flags]
        public enum BorderElSides
        {
            None = 0,
            Left = 1,
            Right = 2
        }

        public Color Color { get; set; } = SystemColors.ControlDark;

        // How the frame is drawn, in which colour, and on which of the left and right sides (top and
        // bottom always).
        public BarItemBorderStyle Border { get; set; } = BarItemBorderStyle.None;

        public Color BorderColor { get; set; } = SystemColors.Control;

        public BorderElSides Sides { get; set; } = BorderElSides.Left | BorderElSides.Right;

        // A single frame is one pixel wide, a raised or lowered one two.
        public int BorderWidth
        {
            get { return Border == BarItemBorderStyle.None ? 0 : Border == BarItemBorderStyle.Single ? 1 : 2; }
        }

        public override Rectangle InnerRectangle
        {
            get
            {
                Rectangle r = ElementRectangle;
                int w = BorderWidth;
                int left = (Sides & BorderElSides.Left) != 0 ? w : 0;
                int right = (Sides & BorderElSides.Right) != 0 ? w : 0;
                return new Rectangle(r.X + left, r.Y + w, System.Math.Max(0, r.Width - left - right), System.Math.Max(0, r.Height - 2 * w));
            }
        }

        public override void DoDraw(DrawArgs e)
        {
            Rectangle r = ElementRectangle;
            if (BorderWidth == 0 || r.Width <= 0 || r.Height <= 0) return;
            Border3DSide sides = Border3DSide.Top | Border3DSide.Bottom;
            if ((Sides & BorderElSides.Left) != 0) sides |= Border3DSide.Left;
            if ((Sides & BorderElSides.Right) != 0) sides |= Border3DSide.Right;
            if (Border == BarItemBorderStyle.Single)
            {
                ButtonBorderStyle left = (sides & Border3DSide.Left) != 0 ? ButtonBorderStyle.Solid : ButtonBorderStyle.None;
                ButtonBorderStyle right = (sides & Border3DSide.Right) != 0 ? ButtonBorderStyle.Solid : ButtonBorderStyle.None;
                ControlPaint.DrawBorder(e.Graphics, r, BorderColor, 1, left, BorderColor, 1, ButtonBorderStyle.Solid, BorderColor, 1, right, BorderColor, 1, ButtonBorderStyle.Solid);
            }
            else
            {
                ControlPaint.DrawBorder3D(e.Graphics, r, Border == BarItemBorderStyle.Raised ? Border3DStyle.Raised : Border3DStyle.Sunken, sides);
            }
        }

        public int Width { get; set; } = 1;

        public virtual void Draw(Graphics g, Rectangle bounds)
        {
            if (Width <= 0)
            {
                return;
            }
            using (Pen pen = new Pen(Color, Width))
            {
                g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
            }
        }
    }
}
