// Stands in for the Syncfusion control library (no registry serves it): the notebook tab style,
// tabs with a slanted leading edge; their text is always centred.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class OneNoteStyleRenderer : TabRendererBase
    {
        public const string TabStyleName = "OneNote";

        public override void DrawTab(Graphics g, Rectangle bounds, TabAlignment alignment, bool selected, Color backColor)
        {
            int slant = System.Math.Min(bounds.Height, bounds.Width) / 2;
            Point[] shape = alignment == TabAlignment.Top || alignment == TabAlignment.Bottom
                ? new[] { new Point(bounds.Left, bounds.Bottom), new Point(bounds.Left + slant, bounds.Top), new Point(bounds.Right, bounds.Top), new Point(bounds.Right, bounds.Bottom) }
                : new[] { new Point(bounds.Left, bounds.Top), new Point(bounds.Right, bounds.Top + slant), new Point(bounds.Right, bounds.Bottom), new Point(bounds.Left, bounds.Bottom) };
            if (alignment == TabAlignment.Bottom)
            {
                shape = new[] { new Point(bounds.Left, bounds.Top), new Point(bounds.Left + slant, bounds.Bottom), new Point(bounds.Right, bounds.Bottom), new Point(bounds.Right, bounds.Top) };
            }
            using (Brush back = new SolidBrush(backColor))
            {
                g.FillPolygon(back, shape);
            }
            g.DrawPolygon(selected ? SystemPens.ControlDarkDark : SystemPens.ControlDark, shape);
        }
    }
}
