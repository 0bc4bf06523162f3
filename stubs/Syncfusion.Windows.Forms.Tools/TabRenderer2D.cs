// Stands in for the Syncfusion control library (no registry serves it): the flat tab style,
// tabs outlined by a single line.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabRenderer2D : TabRendererBase
    {
        public const string TabStyleName = "2D";

        public override void DrawTab(Graphics g, Rectangle bounds, TabAlignment alignment, bool selected, Color backColor)
        {
            using (Brush back = new SolidBrush(backColor))
            {
                g.FillRectangle(back, bounds);
            }
            Border3DSide sides = OpenSides(alignment);
            int line = selected ? 1 : 0;
            ControlPaint.DrawBorder(g, bounds,
                SystemColors.ControlDark, (sides & Border3DSide.Left) != 0 ? 1 : line, ButtonBorderStyle.Solid,
                SystemColors.ControlDark, (sides & Border3DSide.Top) != 0 ? 1 : 0, ButtonBorderStyle.Solid,
                SystemColors.ControlDark, (sides & Border3DSide.Right) != 0 ? 1 : line, ButtonBorderStyle.Solid,
                SystemColors.ControlDark, (sides & Border3DSide.Bottom) != 0 ? 1 : 0, ButtonBorderStyle.Solid);
        }
    }
}
