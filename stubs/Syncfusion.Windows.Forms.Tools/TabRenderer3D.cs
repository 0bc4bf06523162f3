// Stands in for the Syncfusion control library (no registry serves it): the default tab style,
// raised three-dimensional tabs.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabRenderer3D : TabRendererBase
    {
        public const string TabStyleName = "Default";

        public override void DrawTab(Graphics g, Rectangle bounds, TabAlignment alignment, bool selected, Color backColor)
        {
            using (Brush back = new SolidBrush(backColor))
            {
                g.FillRectangle(back, bounds);
            }
            ControlPaint.DrawBorder3D(g, bounds, Border3DStyle.Raised, OpenSides(alignment));
        }
    }
}
